// Stand-in for AndroidX.Core.Content.FileProvider: content URIs under which the app shares its files.
using System;
using Android.Content;

namespace AndroidX.Core.Content
{
    /// <summary>
    /// Shares the app's files with other apps.
    /// </summary>
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The content URI of the file under the authority.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.Parse("content://" + authority + "/files/" + Uri.EscapeDataString(file.Name));
        }
    }
}
