// Stand-in for Android.Webkit.MimeTypeMap: the system's table of file extensions and MIME types.
using System.Collections.Generic;

namespace Android.Webkit
{
    /// <summary>
    /// Maps file extensions to MIME types.
    /// </summary>
    public class MimeTypeMap : Java.Lang.Object
    {
        private static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            ["bmp"] = "image/bmp", ["csv"] = "text/comma-separated-values", ["doc"] = "application/msword",
            ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["gif"] = "image/gif", ["htm"] = "text/html", ["html"] = "text/html", ["jpeg"] = "image/jpeg",
            ["jpg"] = "image/jpeg", ["json"] = "application/json", ["mp3"] = "audio/mpeg", ["mp4"] = "video/mp4",
            ["pdf"] = "application/pdf", ["png"] = "image/png", ["ppt"] = "application/vnd.ms-powerpoint",
            ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            ["txt"] = "text/plain", ["xls"] = "application/vnd.ms-excel",
            ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ["xml"] = "text/xml",
            ["zip"] = "application/zip",
        };

        private MimeTypeMap()
        {
        }

        /// <summary>
        /// The system's map.
        /// </summary>
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>
        /// MIME type of the extension (without dot, lower case), or null when unknown.
        /// </summary>
        public virtual string GetMimeTypeFromExtension(string extension)
        {
            return extension != null && types.TryGetValue(extension, out string type) ? type : null;
        }
    }
}
