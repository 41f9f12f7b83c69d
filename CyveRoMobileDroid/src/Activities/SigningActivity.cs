/*
 * Collects a handwritten signature and, when the config asks for it, the signatory's name, then
 * hands them to the Android SignatureService resolved from the IoC container. OnCreate reads the
 * service's CurrentConfig for labels and the signatory flag, builds the widgets in code and
 * inserts them into the XML layout. OK stores a SignatureResult and calls Finish, which completes
 * or cancels the service request.
 */
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Droid.CustomControls;
using CyveRo.Mobile.Droid.Helpers;
using CyveRo.Mobile.Droid.PlatformSpecific;
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Xamarin.Controls;

namespace CyveRo.Mobile.Droid.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class SigningActivity : BaseActivity
    {
        /// <summary>
        /// Margin in pixels, as passed to SetMargins, used around the signatory widgets.
        /// </summary>
        private const int GmMargin = 10;

        private string CurrentUserFirstNameAndLastName;
        private GmCheckbox iSignCheckbox;

        /// <summary>
        /// Copied from the config in OnCreate; it sets the pad's insertion index and whether OK
        /// requires a signatory name.
        /// </summary>
        private bool IsSignatoryVisible;

        private LinearLayout layout;

        private Button okButton;

        private GmTextView signatoryLabelTextView;

        private GmEditText signatoryValueEditText;

        private SignaturePadView signature;

        /// <summary>
        /// Stays null until OK succeeds; Finish uses null to choose Cancel over Complete.
        /// </summary>
        private SignatureResult signResult;

        private SignatureService signService;

        /// <summary>
        /// Reports to the signature service before closing. A null signResult means OK never
        /// produced a signature, so the request is cancelled; otherwise the stored result completes
        /// it.
        /// </summary>
        public override void Finish()
        {
            okButton.Click -= OnButClick;
            // controllo se valore di ritorno nullo
            if (signResult == null)
            {
                signService.Cancel();
            }
            else
            {
                signService.Complete(signResult);
            }

            base.Finish();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.activity_signing);

            // ottengo servizio specifico x Android
            signService = Mvx.IoCProvider.Resolve<ISignatureService>() as SignatureService;
            var cfg= signService.CurrentConfig;

            // get our new toolbar
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // make the toolbar our supportActionBar
            SetSupportActionBar(toolbar);

            // display 8-bit icon in toolbar to the left of title                 
            SupportActionBar.SetLogo(Resource.Drawable.ic_onebit);
            SupportActionBar.SetDisplayUseLogoEnabled(true);
            // make sure that the logo is displayed
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            // Create your application here
            signatoryLabelTextView = new GmTextView(BaseContext)
            {
                Text = cfg.LabelSignatary,
                TextSize = 14,
                Typeface = UIHelper.BodyFont
            };
            // The signatory widgets are built regardless of the flag, but they are added to the
            // layout only when IsSignatoryVisible is set.
            signatoryValueEditText = new GmEditText(BaseContext)
            {
                Background = ResourceHelper.GetDrawable(Resource.Drawable.edittext),
                TextSize = 16,
                Typeface = UIHelper.BodyFont
            };
            signatoryValueEditText.SetSingleLine(true);

            iSignCheckbox = new GmCheckbox(BaseContext)
            {
                Checked = false,
                Text = cfg.LabelISign
            };

            // The stroke width is 2 dp converted to pixels, and the deep blue matches the stroke
            // colour used when OnButClick exports the image.
            signature = new SignaturePadView(this)
            {
                StrokeWidth = UIHelper.GetPixelFromDp(2),
                StrokeColor = ResourceHelper.GetColor(this, Resource.Color.deep_blue)
            };
            // Config texts fall back to English defaults when null; an empty string is kept as it
            // is.
            signature.Caption.Text = cfg.EnterSignText != null ?  cfg.EnterSignText : "Enter signature";
            signature.Caption.Typeface = UIHelper.BodyFont;
            signature.Caption.TextSize = 16;
            signature.ClearLabel.Text = cfg.ClearText != null ? cfg.ClearText : "Clear";
            signature.ClearLabel.Typeface = UIHelper.BodyFont;
            signature.ClearLabel.TextSize = 12;
            signature.SignaturePrompt.Visibility = ViewStates.Gone;
            signature.SignatureLine.Visibility = ViewStates.Gone;
            signature.Background = new ColorDrawable
            {
                Color = Color.White
            };
            layout = FindViewById<LinearLayout>(Resource.Id.SigningLinearLayout);
            IsSignatoryVisible = cfg.IsSignatoryVisible;
            // When shown, the signatory label, the name field and the checkbox go at indices 1 to
            // 3. This assumes the XML layout already holds a child at index 0.
            if (cfg.IsSignatoryVisible)
            {
                CurrentUserFirstNameAndLastName = cfg.CurrentUserFirstNameAndLastName;
                // Plain ViewGroup.LayoutParams are passed, and LinearLayout converts them into its
                // own margin-capable parameters, which is why the casts to MarginLayoutParams
                // below succeed.
                layout.AddView(signatoryLabelTextView, 1, new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
                ((LinearLayout.MarginLayoutParams)signatoryLabelTextView.LayoutParameters).SetMargins(GmMargin, 13, GmMargin, GmMargin);
                layout.AddView(signatoryValueEditText, 2, new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
                ((LinearLayout.MarginLayoutParams)signatoryValueEditText.LayoutParameters).SetMargins(GmMargin, GmMargin, GmMargin, GmMargin);
                layout.AddView(iSignCheckbox, 3, new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
                ((LinearLayout.MarginLayoutParams)iSignCheckbox.LayoutParameters).SetMargins(GmMargin, 0, GmMargin, GmMargin);
                iSignCheckbox.Click += ISignCheckbox_Click;
                signatoryValueEditText.TextChanged += SignatoryValueEditText_TextChanged;
            }
            // The pad goes at index 4 after the three signatory widgets, or at 1 without them. A
            // height of 0 with weight 1 makes it fill the remaining vertical space.
            layout.AddView(signature, IsSignatoryVisible ? 4 : 1, new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0));
            ((LinearLayout.LayoutParams)signature.LayoutParameters).Weight = 1;
            ((LinearLayout.LayoutParams)signature.LayoutParameters).Gravity = GravityFlags.Center;
            okButton = FindViewById<Button>(Resource.Id.signingOKButton);
            okButton.Click += OnButClick;
            okButton.Text = cfg.OkText != null ? cfg.OkText : "OK";
        }

        /// <summary>
        /// Checking the box fills the field with the current user's name and locks it; unchecking
        /// clears the field and unlocks it for another name.
        /// </summary>
        private void ISignCheckbox_Click(object sender, System.EventArgs e)
        {
            if (iSignCheckbox.Checked)
            {
                signatoryValueEditText.Text = CurrentUserFirstNameAndLastName;
                signatoryValueEditText.Enabled = false;
            }
            else
            {
                signatoryValueEditText.Text = string.Empty;
                signatoryValueEditText.Enabled = true;
            }
        }

        /// <summary>
        /// The click is ignored, and the screen stays open, when the pad is blank or when a
        /// signatory is required and the name field is empty.
        /// </summary>
        private void OnButClick(object sender, System.EventArgs e)
        {
            if (!signature.IsBlank)
                if (!IsSignatoryVisible || (IsSignatoryVisible && !string.IsNullOrEmpty(signatoryValueEditText.Text)))
                {
                    Color strokeColor = ResourceHelper.GetColor(this, Resource.Color.deep_blue);
                    // Exports the whole uncropped pad as deep blue strokes on white and compresses
                    // it to JPEG at quality 90.
                    using (var bitmap = signature.GetImage(strokeColor, Color.White, shouldCrop: false))
                    using (var stream = new MemoryStream())
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                        var data = stream.ToArray();
                        // The signatory name is null when the box is checked, meaning the current
                        // user signs; otherwise it is the typed text.
                        signResult = new SignatureResult(true, data, iSignCheckbox.Checked ? null : signatoryValueEditText.Text);
                    }
                    Finish();
                }
        }

        /// <summary>
        /// Switches the field background between the empty and the active drawable as text is
        /// cleared or entered.
        /// </summary>
        private void SignatoryValueEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(signatoryValueEditText.Text))
            {
                signatoryValueEditText.Background = ResourceHelper.GetDrawable(Resource.Drawable.edittext);
            }
            else
            {
                signatoryValueEditText.Background = ResourceHelper.GetDrawable(Resource.Drawable.edit_text_active);
            }
        }
    }
}
