// Stand-in for Android.Graphics.Drawables.LayerDrawable: drawables stacked on each other.
using Android.Views;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Draws its layers in order, each with its own gravity and width.
    /// </summary>
    public class LayerDrawable : Drawable
    {
        private readonly Drawable[] layers;
        private readonly GravityFlags[] gravities;
        private readonly int[] widths;

        /// <summary>
        /// A stack of the drawables (the first at the bottom).
        /// </summary>
        public LayerDrawable(Drawable[] layers)
        {
            this.layers = layers;
            gravities = new GravityFlags[layers.Length];
            widths = new int[layers.Length];
            for (int i = 0; i < widths.Length; i++)
                widths[i] = -1;
        }

        /// <summary>
        /// Number of layers.
        /// </summary>
        public int NumberOfLayers
        {
            get
            {
                return layers.Length;
            }
        }

        /// <summary>
        /// The layer at the index.
        /// </summary>
        public Drawable GetDrawable(int index)
        {
            return layers[index];
        }

        /// <summary>
        /// Gravity of the layer in the bounds.
        /// </summary>
        public GravityFlags GetLayerGravity(int index)
        {
            return gravities[index];
        }

        /// <summary>
        /// Width of the layer, or -1 for the full width.
        /// </summary>
        public int GetLayerWidth(int index)
        {
            return widths[index];
        }

        /// <summary>
        /// Sets the gravity of the layer.
        /// </summary>
        public virtual void SetLayerGravity(int index, GravityFlags gravity)
        {
            gravities[index] = gravity;
        }

        /// <summary>
        /// Sets the width of the layer.
        /// </summary>
        public virtual void SetLayerWidth(int index, int width)
        {
            widths[index] = width;
        }

        /// <summary>
        /// Draws every layer in its part of the bounds.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            for (int i = 0; i < layers.Length; i++)
            {
                int width = widths[i] < 0 ? Right - Left : widths[i];
                bool right = (gravities[i] & GravityFlags.Right) == GravityFlags.Right;
                int left = right ? Right - width : Left;
                layers[i].SetBounds(left, Top, left + width, Bottom);
                layers[i].Draw(canvas);
            }
        }
    }
}
