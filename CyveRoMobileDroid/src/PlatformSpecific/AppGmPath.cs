/*
 * Resolves and caches two storage locations for the Android app: a folder for back-office files
 * and the full path of the local database file. Each property works out its path on first read and
 * stores it in a backing field. Later reads return the cached string, so the lookup and the trace
 * log happen once per instance. The folder path prefers the app's external files directory and
 * falls back to the application data folder. The database path always sits under the application
 * data folder.
 */
using Android.App;
using Android.Runtime;
using Android.Util;
using CyveRo.Mobile.Core.Interfaces;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Platforms.Android;
using System;
using System.IO;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class AppGmPath : IAppGMPath
    {

        #region public Property
        public string BackOfficeFilePath
        {
            get
            {
                if (!string.IsNullOrEmpty(backOfficeFilePath))
                {
                    return backOfficeFilePath;
                }

                // GetExternalFilesDir returns null when external storage is not available, which
                // selects the fallback below.
                Java.IO.File rootPath = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext.GetExternalFilesDir(backOfficeFiles);
               if (rootPath == null)
                {
                    string spath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                    backOfficeFilePath = Path.Combine(spath, backOfficeFiles);
                }
               else
                {
                    backOfficeFilePath = rootPath.AbsolutePath;
                }
                logger.LogTrace("BackOfficeFilePath: " + backOfficeFilePath);
                // The folder is created here, so callers always get a directory that exists. The
                // database path has no such step because it names a file, not a folder.
                if (!Directory.Exists(backOfficeFilePath))
                {
                    Directory.CreateDirectory(backOfficeFilePath);
                }
                return backOfficeFilePath;
            }
        }
        public string DBPath
        {
            get
            {
                if (!string.IsNullOrEmpty(dbPath))
                {
                    return dbPath;
                }

                string spath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                dbPath = Path.Combine(spath, dbLocation);
                logger.LogTrace("DBPath: " + dbPath);
                return dbPath;
            }
        }
        #endregion

        #region fields
        private string backOfficeFilePath = string.Empty;
        private string dbPath = string.Empty;
        readonly ILogger logger;
        const string backOfficeFiles = "BackOfficeFiles";
        const string dbLocation = "cyveromobiledb.db3";
        #endregion

        #region constructor
        public AppGmPath(ILoggerProvider loggerProvider)
        {
            logger = loggerProvider.CreateLogger(GetType().Name);
        }
        #endregion
    }
}
