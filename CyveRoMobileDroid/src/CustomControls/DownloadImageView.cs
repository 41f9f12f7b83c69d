using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Droid.CustomControls
{
    public class DownloadImageView : ImageView
    {
        /// <summary>
        /// Written only through DFState, so every change in the shown code runs UpdateImage.
        /// </summary>
        private DownloadedFileState dfState;
        public DownloadImageView(Context cont) : base(cont)
        {
        }

        public DownloadImageView(IntPtr javaRef, JniHandleOwnership handle) : base(javaRef, handle)
        {
        }

        public DownloadImageView(Context cont, IAttributeSet attrs) : base(cont, attrs)
        {
        }

        public DownloadImageView(Context cont, IAttributeSet attrs, int defStyle) : base(cont, attrs, defStyle)
        {
        }

        public DownloadImageView(Context cont, IAttributeSet attrs, int defStyle, int defStyleRes) : base(cont, attrs, defStyle, defStyleRes)
        {
        }

        /// <summary>
        /// Setting the same state again still redraws, and for Downloaded it restarts the
        /// animation.
        /// </summary>
        public DownloadedFileState DFState
        {
            get { return dfState; }
            set
            {
                dfState = value;
                this.UpdateImage();
            }
        }

        /// <summary>
        /// This must be set before DFState becomes ToDownload; changing it later does not refresh the
        /// image.
        /// </summary>
        public string ToDownLoadImageName { get; set; }


        private void UpdateImage()
        {
            switch (dfState)
            {
                // Each state first clears the running animation so the shake started for
                // Downloaded does not carry over.
                case DownloadedFileState.ToDownload:
                    ClearAnimation();
                    this.SetImage(this.ToDownLoadImageName, Resource.Drawable.download);
                    break;
                case DownloadedFileState.Downloading:
                    ClearAnimation();
                    SetImageResource(Resource.Drawable.download_partially);
                    break;
                case DownloadedFileState.Downloaded:
                    ClearAnimation();
                    SetImageResource(Resource.Drawable.download_arrows);
                    // The animation runs until it ends or until the next state change clears it.
                    Animation shakeAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.BtnInOutAnimationFast);
                    StartAnimation(shakeAnimation);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// defaultResource is used both for an empty name and for a name that does not resolve.
        /// </summary>
        private void SetImage(string imageName, int defaultResource)
        {
            if (!string.IsNullOrEmpty(imageName))
            {
                // GetIdentifier returns 0 when no drawable of that name exists in the package.
                // That case takes the default branch.
                var imgResource = Context.Resources.GetIdentifier(imageName, "drawable", Context.PackageName);
                if (imgResource == 0)
                {
                    SetImageResource(defaultResource);
                }
                else
                {
                    SetImageResource(imgResource);
                }
            }
            else
            {
                SetImageResource(defaultResource);
            }
        }
    }
}
