// Stand-in for Android.Views.Animations.Animation: an animation of a view (not played here; it is only started
// and ended).
namespace Android.Views.Animations
{
    /// <summary>
    /// An animation.
    /// </summary>
    public abstract class Animation : Java.Lang.Object
    {
        /// <summary>
        /// Length in milliseconds.
        /// </summary>
        public virtual long Duration { get; set; }

        /// <summary>
        /// True once started and not cancelled.
        /// </summary>
        public bool HasStarted { get; private set; }

        /// <summary>
        /// Starts the animation.
        /// </summary>
        public virtual void Start()
        {
            HasStarted = true;
        }

        /// <summary>
        /// Stops the animation.
        /// </summary>
        public virtual void Cancel()
        {
            HasStarted = false;
        }
    }
}
