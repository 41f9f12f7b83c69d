// Part of the stand-in device: what the user gives the camera and the signature pad, taken from files - the
// picture the camera shoots (or the gallery gives) next, and the strokes the user's finger draws on the signature
// pad that is shown.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Host;
using Android.Views;
using MvvmCross.Plugin.PictureChooser.Platforms.Android;
using Xamarin.Controls;

namespace Device
{
    /// <summary>
    /// Runs the commands photo and sign.
    /// </summary>
    public static class Captures
    {
        /// <summary>
        /// The commands.
        /// </summary>
        public const string Help = "photo <image-file> | sign <strokes-file>";

        /// <summary>
        /// Runs the command with its file; gives why it was refused, or null.
        /// </summary>
        public static string Run(string command, string file)
        {
            if (!File.Exists(file))
                return command + " <file>: no file '" + file + "'";
            if (command == "photo")
            {
                MvxPictureChooserTask.EnqueuePicture(file);
                return null;
            }

            SignaturePadView pad = AppHost.TopActivity == null ? null : Views(AppHost.TopActivity.Window.DecorView).OfType<SignaturePadView>().FirstOrDefault();
            if (pad == null)
                return "no signature pad on the screen";
            // One stroke a line, its points "x,y" apart by spaces.
            pad.LoadStrokes(File.ReadAllLines(file).Where(line => line.Trim().Length > 0)
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Point).ToArray()).ToArray());
            return null;
        }

        private static PointF Point(string text)
        {
            string[] xy = text.Split(',');
            return new PointF(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
        }

        private static System.Collections.Generic.IEnumerable<View> Views(View view)
        {
            yield return view;
            if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (View child in Views(group.GetChildAt(i)))
                        yield return child;
                }
            }
        }
    }
}
