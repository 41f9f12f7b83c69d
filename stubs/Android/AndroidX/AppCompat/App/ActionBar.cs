// Stand-in for AndroidX.AppCompat.App.ActionBar: the action bar of an AppCompat activity, shown by its toolbar.
using AndroidX.AppCompat.Widget;

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// The action bar (title, logo, home button) of an activity.
    /// </summary>
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Toolbar toolbar)
        {
            Toolbar = toolbar;
        }

        /// <summary>
        /// The toolbar that shows the bar.
        /// </summary>
        public Toolbar Toolbar { get; }

        /// <summary>
        /// Title of the bar.
        /// </summary>
        public string Title
        {
            get
            {
                return Toolbar.Title;
            }
            set
            {
                Toolbar.Title = value;
            }
        }

        /// <summary>
        /// True when the logo shows in place of the icon.
        /// </summary>
        public bool DisplayUseLogoEnabled { get; private set; }

        /// <summary>
        /// True when the home part (logo or icon) shows.
        /// </summary>
        public bool DisplayShowHomeEnabled { get; private set; }

        /// <summary>
        /// True when the home part shows as an up button.
        /// </summary>
        public bool DisplayHomeAsUpEnabled { get; private set; }

        /// <summary>
        /// Shows a drawable resource as logo.
        /// </summary>
        public virtual void SetLogo(int resId)
        {
            Toolbar.SetLogo(resId);
        }

        /// <summary>
        /// Shows the logo in place of the icon, or not.
        /// </summary>
        public virtual void SetDisplayUseLogoEnabled(bool useLogo)
        {
            DisplayUseLogoEnabled = useLogo;
        }

        /// <summary>
        /// Shows the home part, or not.
        /// </summary>
        public virtual void SetDisplayShowHomeEnabled(bool showHome)
        {
            DisplayShowHomeEnabled = showHome;
        }

        /// <summary>
        /// Shows the home part as an up button, or not.
        /// </summary>
        public virtual void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            DisplayHomeAsUpEnabled = showHomeAsUp;
        }
    }
}
