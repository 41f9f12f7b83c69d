// Stand-in for Android.Views.Animations.AlphaAnimation: fades a view.
namespace Android.Views.Animations
{
    /// <summary>
    /// Changes a view's opacity.
    /// </summary>
    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// A fade between the two opacities.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            FromAlpha = fromAlpha;
            ToAlpha = toAlpha;
        }

        /// <summary>Starting opacity.</summary>
        public float FromAlpha { get; }

        /// <summary>Ending opacity.</summary>
        public float ToAlpha { get; }
    }
}
