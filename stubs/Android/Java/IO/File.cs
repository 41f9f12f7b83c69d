// Stand-in for Java.IO.File: a path on the device's storage.
namespace Java.IO
{
    /// <summary>
    /// A file or folder path.
    /// </summary>
    public class File : Java.Lang.Object
    {
        /// <summary>
        /// Creates the path.
        /// </summary>
        public File(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The path as given.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Last part of the path.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return System.IO.Path.GetFileName(Path);
            }
        }

        /// <summary>
        /// Absolute form of the path.
        /// </summary>
        public virtual string AbsolutePath
        {
            get
            {
                return System.IO.Path.GetFullPath(Path);
            }
        }
    }
}
