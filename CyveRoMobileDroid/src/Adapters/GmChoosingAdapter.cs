/*
 * Supplies rows for a list from text/flag pairs. Each row shows the pair's key and is enabled only
 * when the pair's value is true. The indexer returns the key, and each item id equals its
 * position.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Droid.Helpers;

namespace CyveRo.Mobile.Droid.Adapters
{
    public class GmChoosingAdapter : BaseAdapter<string>
    {
        Android.App.Activity context;

        List<KeyValuePair<string, bool>> items;

        public GmChoosingAdapter(Android.App.Activity context, List<KeyValuePair<string, bool>> items)
        {
            this.context = context;
            this.items = items;
        }

        public override int Count => items.Count;

        public override string this[int position] => items[position].Key;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var textToMatch = items[position];
            var txt = (TextView)context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleExpandableListItem1, null);
            txt.Text = textToMatch.Key;
            // A false value greys out and disables the row's TextView, but the row is still
            // returned and shown.
            txt.Enabled = textToMatch.Value;
            // Uses the same 20 value for all four sides.
            var padding = UIHelper.GetPixelFromDp(20);
            txt.SetPadding(padding, padding, padding, padding);
            return txt;
        }
    }
}
