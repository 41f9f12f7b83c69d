// Stand-in for Xam.Plugins.Settings' CrossSettings: gives the app's settings store, kept in a file of the app's data folder.
using System;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Entry point of the settings plug-in.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly object sync = new object();
        private static string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "appdata");
        private static SettingsFile current;

        /// <summary>
        /// Folder of the app's data where the settings file lives; set by the device start or a test.
        /// Setting it makes the next <see cref="Current"/> read the file of that folder.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                return dataFolder;
            }
            set
            {
                lock (sync)
                {
                    dataFolder = value;
                    current = null;
                }
            }
        }

        /// <summary>
        /// The settings store of the app's data folder.
        /// </summary>
        public static ISettings Current
        {
            get
            {
                lock (sync)
                {
                    if (current == null)
                        current = new SettingsFile(Path.Combine(dataFolder, "settings.json"));
                    return current;
                }
            }
        }
    }
}
