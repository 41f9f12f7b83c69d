// Stand-in for Xamarin.Controls.SignaturePadView: a pad the user signs on. The strokes are point lists (the
// stand-in device's finger draws them with LoadStrokes); GetImage draws them with Skia, as on Android.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using SkiaSharp;

namespace Xamarin.Controls
{
    /// <summary>
    /// A signature pad.
    /// </summary>
    public class SignaturePadView : RelativeLayout
    {
        private readonly List<PointF[]> strokes = new List<PointF[]>();

        /// <summary>
        /// Creates the pad with its caption, clear label, prompt and signature line.
        /// </summary>
        public SignaturePadView(Context context)
            : base(context)
        {
            Caption = new TextView(context);
            ClearLabel = new TextView(context) { Text = "Clear" };
            SignaturePrompt = new TextView(context) { Text = "X" };
            SignatureLine = new View(context);
            ClearLabel.Click += (sender, e) => Clear();
            AddView(SignatureLine);
            AddView(SignaturePrompt);
            AddView(Caption);
            AddView(ClearLabel);
        }

        /// <summary>Text under the line.</summary>
        public TextView Caption { get; }

        /// <summary>Label that clears the pad.</summary>
        public TextView ClearLabel { get; }

        /// <summary>The "X" before the line.</summary>
        public TextView SignaturePrompt { get; }

        /// <summary>The line to sign on.</summary>
        public View SignatureLine { get; }

        /// <summary>Width of the strokes in pixels.</summary>
        public float StrokeWidth { get; set; } = 2f;

        /// <summary>Colour of the strokes.</summary>
        public global::Android.Graphics.Color StrokeColor { get; set; } = global::Android.Graphics.Color.Black;

        /// <summary>
        /// True when nothing is signed.
        /// </summary>
        public bool IsBlank
        {
            get
            {
                return strokes.Count == 0;
            }
        }

        /// <summary>
        /// The strokes signed so far.
        /// </summary>
        public PointF[][] Strokes
        {
            get
            {
                return strokes.ToArray();
            }
        }

        /// <summary>
        /// Replaces the strokes (as drawn by the user's finger).
        /// </summary>
        public void LoadStrokes(PointF[][] loadedStrokes)
        {
            strokes.Clear();
            strokes.AddRange(loadedStrokes.Where(s => s != null && s.Length > 0));
        }

        /// <summary>
        /// Erases the signature.
        /// </summary>
        public void Clear()
        {
            strokes.Clear();
        }

        /// <summary>
        /// Draws the signature on the fill colour: the pad's size, or only the strokes' bounds when cropping.
        /// </summary>
        public global::Android.Graphics.Bitmap GetImage(global::Android.Graphics.Color strokeColor, global::Android.Graphics.Color fillColor, bool shouldCrop = true)
        {
            PointF[] points = strokes.SelectMany(s => s).ToArray();
            float margin = StrokeWidth;
            SKRect area;
            if (shouldCrop && points.Length > 0)
                area = new SKRect(points.Min(p => p.X) - margin, points.Min(p => p.Y) - margin, points.Max(p => p.X) + margin, points.Max(p => p.Y) + margin);
            else
            {
                int width = Width > 0 ? Width : Resources.DisplayMetrics.WidthPixels;
                int height = Height > 0 ? Height : width / 2;
                area = new SKRect(0, 0, width, height);
            }
            SKBitmap bitmap = new SKBitmap(Math.Max(1, (int)Math.Ceiling(area.Width)), Math.Max(1, (int)Math.Ceiling(area.Height)));
            using (SKCanvas canvas = new SKCanvas(bitmap))
            using (SKPaint paint = new SKPaint { Color = new SKColor((uint)strokeColor.ToArgb()), StrokeWidth = StrokeWidth, Style = SKPaintStyle.Stroke, IsAntialias = true, StrokeCap = SKStrokeCap.Round })
            {
                canvas.Clear(new SKColor((uint)fillColor.ToArgb()));
                canvas.Translate(-area.Left, -area.Top);
                foreach (PointF[] stroke in strokes)
                {
                    using (SKPath path = new SKPath())
                    {
                        path.MoveTo(stroke[0].X, stroke[0].Y);
                        foreach (PointF point in stroke.Skip(1))
                            path.LineTo(point.X, point.Y);
                        canvas.DrawPath(path, paint);
                    }
                }
            }
            return global::Android.Graphics.Bitmap.Wrap(bitmap);
        }
    }
}
