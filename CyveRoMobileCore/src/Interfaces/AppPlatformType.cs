/*
 * Three platform cases; Android, declared first, is the default value.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public enum AppPlatformType
    {
        Android,
        Ios,
        WindowsPhone
    }
}
