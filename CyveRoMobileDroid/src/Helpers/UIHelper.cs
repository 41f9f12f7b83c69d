/*
 * Holds shared UI values: three typefaces loaded from app assets, one colour from resources, and a
 * dp-to-pixel conversion. Each typeface and the colour are created on first access and kept in
 * static fields, so later reads return the same cached instance. The alias properties just forward
 * to those getters.
 */
using Android.App;
using Android.Graphics;
using CyveRo.Mobile.Droid.Helpers;

namespace CyveRo.Mobile.Droid.Helpers
{
    public static class UIHelper
    {
        /// <summary>
        /// Each field stays null until its property is first read, and nothing resets it
        /// afterwards.
        /// </summary>
        private static Color? _AlternateColor = null;
        private static Typeface? _BodyBoldFont = null;
        private static Typeface? _BodyFont = null;
        private static Typeface? _HeaderFont = null;

        public static Typeface BodyBoldFont
        {
            get
            {
                // The first read opens the font file from assets, so the file must exist at this
                // path in the app package.
                if (_BodyBoldFont is null)
                {
                    _BodyBoldFont = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/opensans-bold.ttf");
                }

                return _BodyBoldFont;
            }
        }

        public static Typeface BodyFont
        {
            get
            {
                if (_BodyFont is null)
                {
                    _BodyFont = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/opensans-regular.ttf");
                }

                return _BodyFont;
            }
        }

        public static Typeface HeaderFont
        {
            get
            {
                if (_HeaderFont is null)
                {
                    _HeaderFont = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/montserrat-regular.ttf");
                }

                return _HeaderFont;
            }
        }

        /// <summary>
        /// The aliases share the cached instances, so HeaderFont and MonserratFont return the same
        /// object.
        /// </summary>
        public static Typeface MonserratFont
        {
            get
            {
                return HeaderFont;
            }
        }

        public static Typeface OpenSansbold
        {
            get
            {
                return BodyBoldFont;
            }
        }

        public static Typeface OpenSansReg
        {
            get
            {
                return BodyFont;
            }
        }

        public static Color AlternateColor
        {
            get
            {
                if (_AlternateColor is null)
                {
                    _AlternateColor = ResourceHelper.GetColor(Resource.Color.colorBtnReset);
                }

                return _AlternateColor.Value;
            }
        }

        public static int GetPixelFromDp(int dimensionInDp)
        {
            float screenDensity = Application.Context.Resources.DisplayMetrics.Density;
            // Adding 0.5 before truncating rounds to the nearest pixel. For example, 3 dp at
            // density 1.5 gives 4.5 + 0.5 = 5 px.
            return (int)((dimensionInDp * screenDensity) + 0.5f);
        }
    }
}
