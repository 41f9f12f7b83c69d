/*
 * Opens back-office files stored on the device in another app, for viewing or editing. GetIntent
 * turns a file's name into a FileProvider content URI under BackOfficeFilePath, plus an Edit or
 * View intent typed by the file's extension. ViewOrEdit grants that URI to the first app able to
 * handle it and starts that app. CanEditFile only asks whether any app accepts the edit intent,
 * and remembers the answer per file name.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Webkit;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Models;
using Microsoft.Extensions.Logging;
using MvvmCross.Platforms.Android;
using ENumLabel = DMA.Common.Enums.Label;
using System;
using System.Collections.Generic;
using System.IO;
using AndroidURI = Android.Net.Uri;
using AndroidX.Core.Content;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    // Exemple
    // https://stackoverflow.com/questions/1836587/open-pdf-file-with-default-pdf-reader
    public class ViewFileService : IViewFileService
    {
        // Cache pour accélérer les opérations - voir CanEdit
        private Dictionary<string, bool> filesCache = new Dictionary<string, bool>();

        private readonly IAppGMPath appGmPath;
        private readonly IMvxAndroidCurrentTopActivity currentTopActivity;
        private readonly IDeviceInfo deviceInfo;
        private readonly ILogger logger;
        private readonly IMessageDialog messDial;
        private readonly ITranslationsService transService;

        public ViewFileService(IAppGMPath appGmPath, IMessageDialog messDial, ITranslationsService transService,
            IDeviceInfo deviceInfo, ILoggerProvider loggerProvider, IMvxAndroidCurrentTopActivity currentTopActivity)
        {
            this.appGmPath = appGmPath;
            this.messDial = messDial;
            this.transService = transService;
            this.deviceInfo = deviceInfo;
            this.currentTopActivity = currentTopActivity;
            this.logger = loggerProvider.CreateLogger(GetType().Name);
        }

        public bool CanEditFile(FileMobileAbstract f)
        {
            // A file without a name is never editable, and the answer is not cached.
            if (string.IsNullOrEmpty(f?.FileName))
            {
                return false;
            }

            if (!filesCache.ContainsKey(f.FileName))
            {
                bool can;
                try
                {
                    (Intent i, AndroidURI fileURI) = GetIntent(f, true);
                    // Any app that resolves the edit intent counts. An exception while building or
                    // querying is logged and stored as false, so that name is not retried.
                    can = currentTopActivity.Activity.PackageManager.QueryIntentActivities(i, 0).Count > 0;
                }
                catch (Exception exc)
                {
                    logger.LogError(exc, exc.Message);
                    can = false;
                }

                // Entries are keyed by file name only and are never removed, so the answer stays
                // fixed for the lifetime of this service.
                filesCache[f.FileName] = can;
            }

            return filesCache[f.FileName];
        }

        public void EditFile(FileMobileAbstract f)
        {
            ViewOrEdit(f, true);
        }

        public void ViewFile(FileMobileAbstract f)
        {
            ViewOrEdit(f, false);
        }

        // Note sur FileProvider :
        // https://stackoverflow.com/questions/54259182/fileprovider-getpathstrategy-failed-to-resolve-root-for-data
        private (Intent? i, AndroidURI? fileURI) GetIntent(FileMobileAbstract f, bool edit)
        {
            // https://stackoverflow.com/questions/36486264/is-it-possible-to-tell-if-you-have-set-the-package-in-android-intent
            // https://stackoverflow.com/questions/7808316/detect-if-intent-is-explicit-or-implicit

            if (!string.IsNullOrEmpty(f?.FileName))
            {
                Activity currentActivity = currentTopActivity.Activity;
                string androidPackageName = deviceInfo.AppName;
                // The file is looked for under the back-office folder, and only its name comes
                // from the argument.
                Java.IO.File tempFile = new Java.IO.File(Path.Combine(appGmPath.BackOfficeFilePath, f.FileName));
                MimeTypeMap mimeTypeMap = MimeTypeMap.Singleton;
                // Takes everything after the last dot and lowercases it, so "Plan.v2.PDF" gives
                // "pdf". A name without a dot uses the whole name, because LastIndexOf returns -1.
                string extension = tempFile.Name.Substring(tempFile.Name.LastIndexOf(".") + 1).ToLower();
                string mimeType = mimeTypeMap.GetMimeTypeFromExtension(extension);
                // The device info's app name is used as the FileProvider authority, so it has to
                // match the authority of a provider declared for this app.
                AndroidURI fileURI = FileProvider.GetUriForFile(currentActivity, androidPackageName, tempFile);
                // NewTask and NewDocument start the target app in its own task. Read permission is
                // always requested on the intent.
                Intent i = new Intent(
                    edit == true ? Intent.ActionEdit : Intent.ActionView)
                    .AddFlags(ActivityFlags.NewTask)
                    .AddFlags(ActivityFlags.NewDocument)
                    .AddFlags(ActivityFlags.GrantReadUriPermission);
                if (edit == true)
                {
                    i.AddFlags(ActivityFlags.GrantWriteUriPermission);
                    // For edits, the same URI is also passed as MediaStore's output extra,
                    // alongside the write grant.
                    i.PutExtra(MediaStore.ExtraOutput, fileURI);
                }
                else if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // Sinon erreur : Injected grant flags forbidden to have intent
                    i.RemoveFlags(ActivityFlags.GrantWriteUriPermission);
                }

                i.SetDataAndType(fileURI, mimeType);
                return (i, fileURI);
            }

            return (null, null);
        }

        private void ViewOrEdit(FileMobileAbstract f, bool edit)
        {
            if (string.IsNullOrEmpty(f?.FileName))
            {
                return;
            }

            try
            {
                Activity currentActivity = currentTopActivity.Activity;
                (Intent? i, AndroidURI? fileURI) = GetIntent(f, edit);
                IList<Android.Content.PM.ResolveInfo> resInfoList = currentActivity.PackageManager.QueryIntentActivities(i, 0);
                // Impèratif : sinon les permissions ne fonctionnent pas
                if (resInfoList.Count > 0)
                {
                    // Grants go only to the package of the first resolved activity; other apps
                    // that could handle the intent get none.
                    string packageName = resInfoList[0].ActivityInfo.PackageName;
                    currentActivity.GrantUriPermission(packageName, fileURI, ActivityFlags.GrantReadUriPermission);
                    if (edit == true)
                    {
                        currentActivity.GrantUriPermission(packageName, fileURI, ActivityFlags.GrantWriteUriPermission);
                    }
                    else if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                    {
                        // For viewing, write access is withdrawn: per package on Android O and
                        // later, and for every package on older versions.
                        currentActivity.RevokeUriPermission(packageName, fileURI, ActivityFlags.GrantWriteUriPermission);
                    }
                    else
                    {
                        // > KitKat
                        currentActivity.RevokeUriPermission(fileURI, ActivityFlags.GrantWriteUriPermission);
                    }

                    currentActivity.StartActivity(i);
                }
                else
                {
                    // No app can handle the file, so the user sees the translated Viewer label
                    // instead.
                    messDial.SendMessage(transService.GetLabel(ENumLabel.Viewer));
                }
            }
            catch (Exception exc)
            {
                // Any failure while building the intent or starting the app is logged and
                // swallowed, so the caller receives no error.
                logger.LogError(exc, exc.Message);
            }
        }
    }
}
