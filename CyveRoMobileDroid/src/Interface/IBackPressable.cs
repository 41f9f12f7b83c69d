/*
 * Contract for views that react to a back button press.
 */
namespace CyveRo.Mobile.Droid.Interface
{
    public interface IBackPressable
    {
        void BackPressed();
    }
}
