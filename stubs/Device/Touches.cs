// Part of the stand-in device: the user's touches, one command a line (see Help). They act on the shown views
// through the Android stand-in as the user's finger, keys and camera would.
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ZXing.Mobile;

namespace Device
{
    /// <summary>
    /// Runs touch commands on the UI thread.
    /// </summary>
    public sealed class Touches
    {
        /// <summary>
        /// The commands the device understands.
        /// </summary>
        public const string Help = "commands: screen | tap <id> [<n>] | longtap <id> [<row>] | type <id> <text> | pick <id> <row> | menu <item-id> | back"
            + " | dialog button <positive|negative|neutral|text> | dialog text <text> | dialog field <n> <text> | dialog pick <row> | dialog number <n> | dialog date <yyyy-mm-dd> | dialog time <hh:mm> | scan <text> | " + DeviceBrowser.Help;

        private readonly ScreenReader reader;

        /// <summary>
        /// Touches on the screen the reader reads.
        /// </summary>
        public Touches(ScreenReader reader)
        {
            this.reader = reader;
        }

        /// <summary>
        /// Runs the command line; gives why it was refused, or null.
        /// </summary>
        public string Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line counts as screen: nothing is touched and null comes back.
            string command = words.Length == 0 ? "screen" : words[0].ToLowerInvariant();
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (command)
            {
                case "screen":
                    return null;
                case "tap":
                    return WithView(rest, view => view.PerformClick() ? null : rest + " does nothing when tapped");
                case "longtap":
                    if (rest.Contains(' '))
                        return LongPressRow(rest);
                    return WithView(rest, view => view.PerformLongClick() ? null : rest + " does nothing when long-pressed");
                case "type":
                    return TypeText(rest);
                case "pick":
                    return Pick(rest);
                case "swipe":
                    return Swipe(rest);
                case "menu":
                    return Menu(rest);
                case "back":
                    AppHost.PressBack();
                    return null;
                case "dialog":
                    return AnswerDialog(rest);
                case "scan":
                    MobileBarcodeScanner.Present(rest);
                    return null;
                case "browser":
                    return DeviceBrowser.Follow(rest);
                case "push":
                case "pushtoken":
                case "notification":
                case "link":
                    return SystemEvents.Run(command, rest);
                case "photo":
                case "sign":
                    return Captures.Run(command, rest);
                case "background":
                case "foreground":
                case "wait":
                    return AppLifecycle.Run(command, rest);
                default:
                    return "unknown command '" + command + "'; " + Help + " | " + SystemEvents.Help + " | " + AppLifecycle.Help;
            }
        }

        private string WithView(string id, Func<View, string> touch)
        {
            if (id.Length == 0)
                return "which view? give its id";
            // "<id> <n>": the n-th shown view with that id (from 0), such as a row's own button.
            string[] words = id.Split(' ');
            View view = reader.Find(words[0], words.Length > 1 && int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 0);
            if (view == null)
                return "no view '" + id + "' on the screen";
            // On Android, PerformClick runs the click listener even on a disabled view, where a
            // real finger would do nothing, so disabled views are refused here before the touch.
            if (!view.Enabled)
                return id + " is disabled";
            return touch(view);
        }

        private string TypeText(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2);
            string text = words.Length > 1 ? words[1] : string.Empty;
            return WithView(words[0], view =>
            {
                if (!(view is TextView field))
                    return words[0] + " takes no text";
                field.RequestFocus();
                // Setting Text replaces all the field held at once; a real keyboard would insert
                // key by key at the cursor.
                field.Text = text;
                return null;
            });
        }

        private string Pick(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2 || !int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int row))
                return "pick <id> <row>: the row is the number shown in [ ]";
            return WithView(words[0], view =>
            {
                switch (view)
                {
                    case AbsSpinner spinner:
                        if (row < 0 || row >= spinner.Count)
                            return words[0] + " has no row " + row;
                        spinner.SetSelection(row);
                        return null;
                    case AdapterView list:
                        if (row < 0 || row >= list.ChildCount)
                            return words[0] + " has no row " + row;
                        // The row number is also passed as the item id, where a real tap hands the
                        // listener the adapter's id for that position.
                        return list.PerformItemClick(list.GetChildAt(row), row, row) ? null : "rows of " + words[0] + " do nothing when tapped";
                    case AutoCompleteTextView field:
                        if (!field.IsPopupShowing || row < 0 || row >= field.Adapter.Count)
                            return words[0] + " suggests no row " + row;
                        field.ListSelection = row;
                        field.PerformCompletion();
                        return null;
                    case RecyclerView recycler:
                        if (row < 0 || row >= recycler.ChildCount)
                            return words[0] + " has no row " + row;
                        return recycler.GetChildAt(row).PerformClick() ? null : "rows of " + words[0] + " do nothing when tapped";
                    case ViewGroup row2 when row2.ChildCount > 0:
                        if (row < 0 || row >= row2.ChildCount)
                            return words[0] + " has no row " + row;
                        return row2.GetChildAt(row).PerformClick() ? null : "rows of " + words[0] + " do nothing when tapped";
                    default:
                        return words[0] + " is not a list";
                }
            });
        }

        private string Swipe(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2 || !int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int row))
                return "swipe <id> <row>: the row is the number shown in [ ]";
            return WithView(words[0], view =>
            {
                if (!(view is RecyclerView list) || row < 0 || row >= list.ChildCount)
                    return words[0] + " has no row " + row;
                ItemTouchHelper helper = Enumerable.Range(0, list.ItemDecorationCount).Select(list.GetItemDecorationAt).OfType<ItemTouchHelper>().FirstOrDefault();
                if (helper == null || !helper.Swipe(list.GetChildViewHolder(list.GetChildAt(row)), ItemTouchHelper.Left))
                    return "rows of " + words[0] + " can't be swiped away";
                return null;
            });
        }

        private string LongPressRow(string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (!int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int row))
                return "longtap <id> [<row>]: the row is the number shown in [ ]";
            return WithView(words[0], view => !(view is ViewGroup list) ? words[0] + " is not a list"
                : row < 0 || row >= list.ChildCount ? words[0] + " has no row " + row
                : list.GetChildAt(row).PerformLongClick() ? null : "rows of " + words[0] + " do nothing when long-pressed");
        }

        private static string Menu(string name)
        {
            if (AppHost.TopActivity == null)
                return "no activity is shown";
            // home stands for the action bar's up button, which Android delivers to the
            // options-item handler with the id Android.Resource.Id.Home.
            int id = name == "home" ? Android.Resource.Id.Home : ResourceTable.GetId("id", name);
            if (id == 0 && !int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                return "no menu item '" + name + "'";
            return AppHost.SelectOptionsItem(id) ? null : "menu item " + name + " does nothing here";
        }

        private string AnswerDialog(string rest)
        {
            Dialog dialog = AppHost.Dialogs.LastOrDefault();
            if (dialog == null)
                return "no dialog is open";
            string[] words = rest.Split(new[] { ' ' }, 2);
            string answer = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0].ToLowerInvariant())
            {
                case "button":
                    Button button = FindButton(dialog, answer);
                    if (button == null)
                        return "the dialog has no button '" + answer + "'";
                    button.PerformClick();
                    return null;
                case "text":
                case "number":
                    EditText field = reader.FindAll(dialog).OfType<EditText>().FirstOrDefault(f => f.Enabled);
                    if (field == null)
                        return "the dialog has no text field";
                    field.RequestFocus();
                    field.Text = answer;
                    return null;
                case "field":
                    string[] numberText = answer.Split(new[] { ' ' }, 2);
                    EditText[] fields = reader.FindAll(dialog).OfType<EditText>().Where(f => f.Enabled).ToArray();
                    if (!int.TryParse(numberText[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) || n < 0 || n >= fields.Length)
                        return "dialog field <n> <text>: the dialog has " + fields.Length + " text fields";
                    fields[n].RequestFocus();
                    fields[n].Text = numberText.Length > 1 ? numberText[1] : string.Empty;
                    return null;
                case "pick":
                    AdapterView list = reader.FindAll(dialog).OfType<AdapterView>().FirstOrDefault();
                    if (list == null || !int.TryParse(answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out int row) || row < 0 || row >= list.ChildCount)
                        return "dialog pick <row>: the dialog's list has no such row";
                    return list.PerformItemClick(list.GetChildAt(row), row, row) ? null : "rows of the dialog's list do nothing when tapped";
                case "date":
                    if (!(dialog is DatePickerDialog picker))
                        return "the dialog picks no date";
                    if (!DateTime.TryParseExact(answer, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                        return "dialog date <yyyy-mm-dd>";
                    // Android date pickers count months from 0, so month 3 in the text goes in as
                    // 2.
                    picker.UpdateDate(date.Year, date.Month - 1, date.Day);
                    // The positive button is clicked straight after, as a user would confirm the
                    // picked date.
                    picker.GetButton((int)DialogButtonType.Positive).PerformClick();
                    return null;
                case "time":
                    if (!(dialog is TimePickerDialog timePicker))
                        return "the dialog picks no time";
                    if (!DateTime.TryParseExact(answer, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time))
                        return "dialog time <hh:mm>";
                    timePicker.UpdateTime(time.Hour, time.Minute);
                    // As with dates, the positive button is clicked straight after, as a user
                    // would confirm the picked time.
                    timePicker.GetButton((int)DialogButtonType.Positive).PerformClick();
                    return null;
                default:
                    return "dialog button <positive|negative|neutral|text> | dialog text <text> | dialog field <n> <text> | dialog pick <row> | dialog number <n> | dialog date <yyyy-mm-dd> | dialog time <hh:mm>";
            }
        }

        private Button FindButton(Dialog dialog, string which)
        {
            if (dialog is AlertDialog alert)
            {
                foreach (DialogButtonType type in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                {
                    Button button = alert.GetButton((int)type);
                    if (button != null && button.Visibility == ViewStates.Visible && (string.Equals(type.ToString(), which, StringComparison.OrdinalIgnoreCase) || string.Equals(button.Text, which, StringComparison.OrdinalIgnoreCase)))
                        return button;
                }
            }
            return reader.FindAll(dialog).OfType<Button>().FirstOrDefault(b => string.Equals(b.Text, which, StringComparison.OrdinalIgnoreCase) || ScreenReader.IdName(b.Id) == which);
        }
    }
}
