// Stand-in for Android.Content.Intent: a request to start an activity, with its data and extras.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Describes an activity to start (by class, or by action and data) and carries values for it.
    /// </summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        /// <summary>Show the data to the user.</summary>
        public const string ActionView = "android.intent.action.VIEW";

        /// <summary>Let the user edit the data.</summary>
        public const string ActionEdit = "android.intent.action.EDIT";

        /// <summary>Start as the main entry point.</summary>
        public const string ActionMain = "android.intent.action.MAIN";

        /// <summary>May be started from a browser link.</summary>
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        /// <summary>Handles implicit intents.</summary>
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        /// <summary>Listed in the launcher.</summary>
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private readonly Bundle extras = new Bundle();

        /// <summary>
        /// An empty intent.
        /// </summary>
        public Intent()
        {
        }

        /// <summary>
        /// An intent of the action.
        /// </summary>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// An intent of the action on the data.
        /// </summary>
        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// An intent that starts the given activity class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
            Component = new ComponentName(packageContext?.PackageName, type.FullName);
        }

        /// <summary>
        /// A copy of the intent.
        /// </summary>
        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Flags = other.Flags;
            Component = other.Component;
            ComponentType = other.ComponentType;
            Categories.AddRange(other.Categories);
            extras.PutAll(other.extras);
        }

        /// <summary>
        /// Action to perform, or null.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Data to act on, or null.
        /// </summary>
        public Net.Uri Data { get; set; }

        /// <summary>
        /// Text of the data URI, or null.
        /// </summary>
        public virtual string DataString
        {
            get
            {
                return Data?.ToString();
            }
        }

        /// <summary>
        /// MIME type of the data, or null.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Flags of the intent.
        /// </summary>
        public ActivityFlags Flags { get; set; }

        /// <summary>
        /// Named activity, or null for an implicit intent.
        /// </summary>
        public ComponentName Component { get; set; }

        /// <summary>
        /// Managed class of the named activity, or null.
        /// </summary>
        public Type ComponentType { get; set; }

        /// <summary>
        /// Categories of the intent.
        /// </summary>
        public List<string> Categories { get; } = new List<string>();

        /// <summary>
        /// A copy of the extras, or null when there are none.
        /// </summary>
        public virtual Bundle Extras
        {
            get
            {
                return extras.IsEmpty ? null : new Bundle(extras);
            }
        }

        /// <summary>
        /// Adds flags.
        /// </summary>
        public virtual Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// Replaces the flags.
        /// </summary>
        public virtual Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        /// <summary>
        /// Removes flags.
        /// </summary>
        public virtual void RemoveFlags(ActivityFlags flags)
        {
            Flags &= ~flags;
        }

        /// <summary>
        /// Adds a category.
        /// </summary>
        public virtual Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        /// <summary>
        /// Sets the data and its MIME type.
        /// </summary>
        public virtual Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        /// <summary>
        /// Adds a string extra.
        /// </summary>
        public virtual Intent PutExtra(string name, string value)
        {
            extras.PutString(name, value);
            return this;
        }

        /// <summary>
        /// Adds an int extra.
        /// </summary>
        public virtual Intent PutExtra(string name, int value)
        {
            extras.PutInt(name, value);
            return this;
        }

        /// <summary>
        /// Adds a long extra.
        /// </summary>
        public virtual Intent PutExtra(string name, long value)
        {
            extras.PutLong(name, value);
            return this;
        }

        /// <summary>
        /// Adds a bool extra.
        /// </summary>
        public virtual Intent PutExtra(string name, bool value)
        {
            extras.PutBoolean(name, value);
            return this;
        }

        /// <summary>
        /// Adds a parcelable extra.
        /// </summary>
        public virtual Intent PutExtra(string name, IParcelable value)
        {
            extras.PutParcelable(name, value);
            return this;
        }

        /// <summary>
        /// Adds a bundle extra.
        /// </summary>
        public virtual Intent PutExtra(string name, Bundle value)
        {
            extras.PutBundle(name, value);
            return this;
        }

        /// <summary>
        /// Adds every value of the bundle as extras.
        /// </summary>
        public virtual Intent PutExtras(Bundle values)
        {
            extras.PutAll(values);
            return this;
        }

        /// <summary>
        /// True when the extra exists.
        /// </summary>
        public virtual bool HasExtra(string name)
        {
            return extras.ContainsKey(name);
        }

        /// <summary>
        /// The string extra, or null.
        /// </summary>
        public virtual string GetStringExtra(string name)
        {
            return extras.GetString(name);
        }

        /// <summary>
        /// The int extra, or the default.
        /// </summary>
        public virtual int GetIntExtra(string name, int defaultValue)
        {
            return extras.GetInt(name, defaultValue);
        }

        /// <summary>
        /// The long extra, or the default.
        /// </summary>
        public virtual long GetLongExtra(string name, long defaultValue)
        {
            return extras.GetLong(name, defaultValue);
        }

        /// <summary>
        /// The bool extra, or the default.
        /// </summary>
        public virtual bool GetBooleanExtra(string name, bool defaultValue)
        {
            return extras.GetBoolean(name, defaultValue);
        }

        /// <summary>
        /// The bundle extra, or null.
        /// </summary>
        public virtual Bundle GetBundleExtra(string name)
        {
            return extras.GetBundle(name);
        }

        /// <summary>
        /// The parcelable extra, or null.
        /// </summary>
        public virtual IParcelable GetParcelableExtra(string name)
        {
            return extras.GetParcelable(name);
        }

        /// <summary>
        /// The activity that would handle the intent, or null when none would.
        /// </summary>
        public virtual ComponentName ResolveActivity(PackageManager packageManager)
        {
            IList<ResolveInfo> found = packageManager.QueryIntentActivities(this, 0);
            return found.Count == 0 ? null : new ComponentName(found[0].ActivityInfo.PackageName, found[0].ActivityInfo.Name);
        }
    }
}
