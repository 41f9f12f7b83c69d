// Part of the stand-in device: the app's resource table. The ids come from the app's generated Resource class, the
// files and values from its Resources/ folders (layout/, menu/, anim/, drawable/, values/*.xml). Whoever starts the
// app loads it (Load) before the first activity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    /// <summary>
    /// Maps resource ids to their kind, name, file and value.
    /// </summary>
    public static class ResourceTable
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<int, KeyValuePair<string, string>> names = new Dictionary<int, KeyValuePair<string, string>>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly List<string> directories = new List<string>();
        private static Dictionary<string, string> values;

        private static readonly Dictionary<string, string> kinds = new Dictionary<string, string>
        {
            ["Animation"] = "anim", ["Animator"] = "animator", ["Array"] = "array", ["Attribute"] = "attr",
            ["Boolean"] = "bool", ["Color"] = "color", ["Dimension"] = "dimen", ["Drawable"] = "drawable",
            ["Id"] = "id", ["Integer"] = "integer", ["Layout"] = "layout", ["Menu"] = "menu", ["Mipmap"] = "mipmap",
            ["Plurals"] = "plurals", ["Raw"] = "raw", ["String"] = "string", ["Style"] = "style", ["Xml"] = "xml",
        };

        /// <summary>
        /// Folders searched for resource files, in order.
        /// </summary>
        public static IReadOnlyList<string> Directories
        {
            get
            {
                lock (sync)
                {
                    return directories.ToArray();
                }
            }
        }

        /// <summary>
        /// Adds the ids of a generated Resource class (its nested Layout, Id, String, ... classes) and the
        /// resource folders that hold their files.
        /// </summary>
        public static void Load(Type resourceClass, params string[] resourceDirectories)
        {
            lock (sync)
            {
                foreach (Type nested in resourceClass.GetNestedTypes())
                {
                    if (!kinds.TryGetValue(nested.Name, out string kind))
                        continue;
                    foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType != typeof(int))
                            continue;
                        int id = (int)field.GetValue(null);
                        names[id] = new KeyValuePair<string, string>(kind, field.Name);
                        ids[kind + "/" + field.Name] = id;
                    }
                }
                directories.AddRange(resourceDirectories);
                values = null;
            }
        }

        /// <summary>
        /// Forgets every id and folder.
        /// </summary>
        public static void Clear()
        {
            lock (sync)
            {
                names.Clear();
                ids.Clear();
                directories.Clear();
                values = null;
            }
        }

        /// <summary>
        /// Kind ("layout", "id", ...) and name of the id.
        /// </summary>
        public static bool TryGetName(int id, out string kind, out string name)
        {
            lock (sync)
            {
                bool found = names.TryGetValue(id, out KeyValuePair<string, string> entry);
                kind = entry.Key;
                name = entry.Value;
                return found;
            }
        }

        /// <summary>
        /// Id of the resource of the kind and name (the name's case does not matter), or 0.
        /// </summary>
        public static int GetId(string kind, string name)
        {
            lock (sync)
            {
                if (ids.TryGetValue(kind + "/" + name, out int id))
                    return id;
                return ids.FirstOrDefault(pair => string.Equals(pair.Key, kind + "/" + name, StringComparison.OrdinalIgnoreCase)).Value;
            }
        }

        /// <summary>
        /// Id named by a reference such as "@+id/name", "@id/name" or "@layout/name"; 0 when unknown.
        /// </summary>
        public static int ResolveId(string reference)
        {
            string text = reference.TrimStart('@', '+');
            int slash = text.IndexOf('/');
            if (slash < 0)
                return 0;
            return GetId(text.Substring(0, slash), text.Substring(slash + 1));
        }

        /// <summary>
        /// Path of the file of the resource (kind folders with qualifiers, e.g. layout-land, count too), or null.
        /// </summary>
        public static string FindFile(string kind, string name)
        {
            foreach (string directory in Directories)
            {
                if (!Directory.Exists(directory))
                    continue;
                foreach (string folder in Directory.GetDirectories(directory).OrderBy(f => f.Length))
                {
                    string folderName = Path.GetFileName(folder);
                    if (folderName != kind && !folderName.StartsWith(kind + "-", StringComparison.Ordinal))
                        continue;
                    string file = Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
                    if (file != null)
                        return file;
                }
            }
            return null;
        }

        /// <summary>
        /// Value (references resolved) of the value resource with the id, when it is of the kind; else null.
        /// </summary>
        public static string GetValue(int id, string kind)
        {
            if (!TryGetName(id, out string foundKind, out string name) || foundKind != kind)
                return null;
            string value = RawValue(kind, name);
            return value == null ? null : Resolve(value);
        }

        /// <summary>
        /// The text, or the value it refers to ("@string/name", "@color/name", ...).
        /// </summary>
        public static string Resolve(string text)
        {
            for (int depth = 0; depth < 10 && text != null && text.StartsWith("@", StringComparison.Ordinal) && !text.StartsWith("@android:", StringComparison.Ordinal); depth++)
            {
                string reference = text.Substring(1);
                int slash = reference.IndexOf('/');
                if (slash < 0)
                    break;
                string value = RawValue(reference.Substring(0, slash), reference.Substring(slash + 1));
                if (value == null)
                    break;
                text = value;
            }
            return text;
        }

        private static string RawValue(string kind, string name)
        {
            lock (sync)
            {
                if (values == null)
                    values = ReadValues();
                values.TryGetValue(kind + "/" + name, out string value);
                return value;
            }
        }

        private static Dictionary<string, string> ReadValues()
        {
            Dictionary<string, string> read = new Dictionary<string, string>();
            foreach (string directory in directories)
            {
                string folder = Path.Combine(directory, "values");
                if (!Directory.Exists(folder))
                    continue;
                foreach (string file in Directory.GetFiles(folder, "*.xml"))
                {
                    foreach (XElement element in XDocument.Load(file).Root.Elements())
                    {
                        string name = (string)element.Attribute("name");
                        if (name == null)
                            continue;
                        string kind = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
                        read[kind + "/" + name] = element.Value;
                    }
                }
            }
            return read;
        }
    }
}
