// Part of the stand-in device: what the user sees. It reads the shown activity, its fragments, dialogs, options
// menu and toasts from the Android stand-in, prints them as text, and finds the view a touch names by its id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Device
{
    /// <summary>
    /// Prints the screen and finds its views; call on the UI thread.
    /// </summary>
    public sealed class ScreenReader
    {
        private int toastsSeen;

        /// <summary>
        /// The screen as text: the activity and its fragments, each view with an id or a binding (text,
        /// visibility, checked state, list rows), the options menu, open dialogs and the toasts shown since last time.
        /// </summary>
        public string Print()
        {
            StringBuilder text = new StringBuilder();
            Activity activity = AppHost.TopActivity;
            if (activity == null)
            {
                text.AppendLine("(no activity: the app is closed)");
            }
            else
            {
                Dictionary<View, string> fragments = Fragments(activity).Where(f => f.View != null).ToDictionary(f => f.View, f => f.GetType().Name);
                Dictionary<object, string> bindings = Bindings(activity);
                text.AppendLine("== " + activity.GetType().Name + (AppHost.InBackground ? " (in background)" : string.Empty));
                if (AppHost.InBackground && AppHost.ExternalIntents.Count > 0)
                    text.AppendLine("in front: " + Opened(AppHost.ExternalIntents.Last()));
                if (activity is AppCompatActivity compat && !string.IsNullOrEmpty(compat.SupportActionBar?.Title))
                    text.AppendLine("title: " + compat.SupportActionBar.Title);
                PrintView(text, activity.Window.DecorView, 0, fragments, bindings);
                string menu = string.Join("  ", AppHost.OpenOptionsMenu().Items.Where(i => i.IsVisible).Select(MenuItemText));
                if (menu.Length > 0)
                    text.AppendLine("menu: " + menu);
            }
            foreach (Dialog dialog in AppHost.Dialogs)
                PrintDialog(text, dialog);
            IReadOnlyList<string> toasts = Toast.Shown;
            for (; toastsSeen < toasts.Count; toastsSeen++)
                text.AppendLine("toast: " + toasts[toastsSeen]);
            return text.ToString();
        }

        /// <summary>
        /// What another app shows for the intent the app handed it: the app that takes it, and its data.
        /// </summary>
        private static string Opened(Intent intent)
        {
            string app = new PackageManager().QueryIntentActivities(intent, 0).Select(r => r.ActivityInfo?.PackageName).FirstOrDefault();
            return (app ?? "?") + " " + (intent.DataString ?? intent.Action);
        }

        /// <summary>
        /// The index-th shown view with the id name (from 0; the top dialog's, else the activity's: those on a pager's
        /// current page, else those on its other pages), or null.
        /// </summary>
        public View Find(string idName, int index = 0)
        {
            Dialog dialog = AppHost.Dialogs.LastOrDefault();
            if (dialog != null)
                return Shown(dialog.Window.DecorView).Where(v => IdName(v.Id) == idName).ElementAtOrDefault(index);
            Activity activity = AppHost.TopActivity;
            View[] views = activity == null ? new View[0] : Shown(activity.Window.DecorView).Where(v => IdName(v.Id) == idName).ToArray();
            View[] onPage = views.Where(OnCurrentPage).ToArray();
            return (onPage.Length > 0 ? onPage : views).ElementAtOrDefault(index);
        }

        /// <summary>
        /// False when the view lies on a page of a pager other than its current one (a tab the user does not see).
        /// </summary>
        private static bool OnCurrentPage(View view)
        {
            for (View page = view; page.Parent is View parent; page = parent)
            {
                // The pager keeps the objects of its pages to itself; the device reads them to tell the current one.
                List<Java.Lang.Object> items = FieldOfType<List<Java.Lang.Object>>(parent as ViewPager);
                if (items != null && parent is ViewPager pager && pager.CurrentItem < items.Count && !pager.Adapter.IsViewFromObject(page, items[pager.CurrentItem]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The views the user sees in the dialog.
        /// </summary>
        public IEnumerable<View> FindAll(Dialog dialog)
        {
            return Shown(dialog.Window.DecorView);
        }

        /// <summary>
        /// The id's resource name, or null.
        /// </summary>
        public static string IdName(int id)
        {
            if (id == View.NoId || id == 0 || !ResourceTable.TryGetName(id, out string kind, out string name) || kind != "id")
                return null;
            return name;
        }

        /// <summary>
        /// The view and the views under it that the user sees (not under gone or invisible views or closed drawers).
        /// </summary>
        private static IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            if (!(view is ViewGroup group))
                yield break;
            for (int i = 0; i < group.ChildCount; i++)
            {
                View child = group.GetChildAt(i);
                if (group is DrawerLayout drawers && i > 0 && !drawers.IsDrawerOpen(child))
                    continue;
                foreach (View shown in Shown(child))
                    yield return shown;
            }
        }

        private static IEnumerable<Fragment> Fragments(Activity activity)
        {
            if (!(activity is FragmentActivity fragmentActivity))
                return Enumerable.Empty<Fragment>();
            return AllFragments(fragmentActivity.SupportFragmentManager);
        }

        private static IEnumerable<Fragment> AllFragments(FragmentManager manager)
        {
            foreach (Fragment fragment in manager.Fragments)
            {
                yield return fragment;
                if (fragment.IsAdded)
                {
                    foreach (Fragment child in AllFragments(fragment.ChildFragmentManager))
                        yield return child;
                }
            }
        }

        /// <summary>
        /// Binding texts ("Text HeaderTitle; Click FlashCommand") of the views bound by the activity and its fragments.
        /// </summary>
        private static Dictionary<object, string> Bindings(Activity activity)
        {
            Dictionary<object, string> texts = new Dictionary<object, string>();
            IEnumerable<object> owners = new object[] { activity }.Concat(Fragments(activity));
            foreach (IMvxBindingContext context in owners.OfType<IMvxBindingContextOwner>().Select(o => o.BindingContext).Where(c => c != null))
            {
                foreach (KeyValuePair<object, IMvxUpdateableBinding> binding in BindingsOf(context))
                {
                    MvxBindingDescription description = FieldOfType<MvxBindingDescription>(binding.Value);
                    if (description == null || binding.Key == null)
                        continue;
                    string one = description.TargetName + " " + description.SourcePath;
                    texts[binding.Key] = texts.TryGetValue(binding.Key, out string before) ? before + "; " + one : one;
                }
            }
            return texts;
        }

        // The binding context keeps its bindings to itself; the device reads them for the screen.
        private static IEnumerable<KeyValuePair<object, IMvxUpdateableBinding>> BindingsOf(IMvxBindingContext context)
        {
            IEnumerable<KeyValuePair<object, IMvxUpdateableBinding>> list = FieldOfType<List<KeyValuePair<object, IMvxUpdateableBinding>>>(context);
            if (list == null)
                return Enumerable.Empty<KeyValuePair<object, IMvxUpdateableBinding>>();
            lock (list)
                return list.ToArray();
        }

        private static T FieldOfType<T>(object owner)
            where T : class
        {
            for (Type type = owner?.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).FirstOrDefault(f => f.FieldType == typeof(T));
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            return null;
        }

        private static void PrintView(StringBuilder text, View view, int depth, Dictionary<View, string> fragments, Dictionary<object, string> bindings)
        {
            if (fragments.TryGetValue(view, out string fragment))
                text.Append(' ', depth * 2).AppendLine("-- " + fragment);
            string id = IdName(view.Id);
            bindings.TryGetValue(view, out string binding);
            bool shown = id != null || binding != null;
            if (shown)
            {
                text.Append(' ', depth * 2).Append(id ?? "-").Append(' ').Append(view.GetType().Name).Append(State(view));
                if (binding != null)
                    text.Append("  {").Append(binding).Append('}');
                text.AppendLine();
            }
            if (view.Visibility != ViewStates.Visible)
                return;
            int inner = shown ? depth + 1 : depth;
            if (view is AdapterView || view is RecyclerView)
            {
                PrintRows(text, (ViewGroup)view, inner);
                return;
            }
            if (view is AutoCompleteTextView field && field.IsPopupShowing)
            {
                IList suggestions = Items(field.Adapter);
                for (int i = 0; i < suggestions.Count; i++)
                    text.Append(' ', inner * 2).AppendLine("[" + i + "] " + suggestions[i]);
            }
            if (!(view is ViewGroup group))
                return;
            for (int i = 0; i < group.ChildCount; i++)
            {
                View child = group.GetChildAt(i);
                if (group is DrawerLayout drawers && i > 0 && !drawers.IsDrawerOpen(child))
                {
                    text.Append(' ', inner * 2).AppendLine((IdName(child.Id) ?? "-") + " drawer (closed)");
                    continue;
                }
                PrintView(text, child, inner, fragments, bindings);
            }
        }

        private static void PrintRows(StringBuilder text, ViewGroup list, int depth)
        {
            if (list is AbsSpinner spinner)
            {
                IList items = Items(spinner.Adapter);
                for (int i = 0; i < items.Count; i++)
                    text.Append(' ', depth * 2).AppendLine("[" + i + "] " + items[i] + (i == spinner.SelectedItemPosition ? "  (selected)" : string.Empty));
                return;
            }
            for (int i = 0; i < list.ChildCount; i++)
            {
                string indent = list is ExpandableListView expandable && ExpandableListView.GetPackedPositionType(expandable.GetExpandableListPosition(i)) == PackedPositionType.Child ? "  " : string.Empty;
                text.Append(' ', depth * 2).AppendLine("[" + i + "] " + indent + RowText(list.GetChildAt(i)));
            }
        }

        /// <summary>
        /// The items of a spinner's or a field's suggestions adapter, as the view model gave them.
        /// </summary>
        private static IList Items(IAdapter adapter)
        {
            List<object> items = new List<object>();
            if (adapter is IMvxAdapter mvxAdapter)
            {
                for (int i = 0; i < mvxAdapter.Count; i++)
                    items.Add(mvxAdapter.GetRawItem(i));
            }
            else if (adapter != null)
            {
                for (int i = 0; i < adapter.Count; i++)
                    items.Add(adapter.GetItem(i));
            }
            return items;
        }

        /// <summary>
        /// The texts of a list row's shown views, joined.
        /// </summary>
        private static string RowText(View row)
        {
            IEnumerable<string> texts = Shown(row).Select(v => v is CompoundButton box ? (box.Checked ? "[x] " : "[ ] ") + box.Text : (v as TextView)?.Text ?? Image(v))
                .Where(t => !string.IsNullOrWhiteSpace(t));
            return string.Join(" | ", texts);
        }

        private static string State(View view)
        {
            StringBuilder state = new StringBuilder();
            switch (view)
            {
                case CompoundButton box:
                    state.Append(box.Checked ? " [x]" : " [ ]").Append(Quoted(box.Text));
                    break;
                case EditText edit:
                    state.Append(Quoted(edit.Text));
                    if (string.IsNullOrEmpty(edit.Text) && !string.IsNullOrEmpty(edit.Hint))
                        state.Append(" hint=").Append(Quoted(edit.Hint).Trim());
                    break;
                case TextView label:
                    state.Append(Quoted(label.Text));
                    break;
                case Toolbar toolbar:
                    state.Append(Quoted(toolbar.Title));
                    break;
                case ImageView image when Image(image) != null:
                    state.Append(' ').Append(Image(image));
                    break;
                case ProgressBar progress:
                    state.Append(progress.Indeterminate ? " (busy)" : " " + progress.Progress + "/" + progress.Max);
                    break;
            }
            if (view.Visibility == ViewStates.Gone)
                state.Append(" (gone)");
            else if (view.Visibility == ViewStates.Invisible)
                state.Append(" (invisible)");
            if (!view.Enabled)
                state.Append(" (disabled)");
            return state.ToString();
        }

        /// <summary>
        /// The app's drawable an image view shows, as &lt;its name&gt; (the user sees the icon), or null.
        /// </summary>
        private static string Image(View view)
        {
            int id = (view as ImageView)?.Drawable?.ResourceId ?? 0;
            return id != 0 && ResourceTable.TryGetName(id, out _, out string name) ? "<" + name + ">" : null;
        }

        private static string Quoted(string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : " \"" + value.Replace("\n", "\\n") + "\"";
        }

        private static void PrintDialog(StringBuilder text, Dialog dialog)
        {
            text.Append("dialog ").Append(dialog.GetType().Name).Append(Quoted(dialog.Title));
            if (dialog is AlertDialog alert)
            {
                text.Append(Quoted(alert.Message));
                foreach (DialogButtonType which in new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral })
                {
                    Button button = alert.GetButton((int)which);
                    if (button != null && button.Visibility == ViewStates.Visible)
                        text.Append("  [").Append(which.ToString().ToLowerInvariant()).Append(Quoted(button.Text)).Append(']');
                }
                if (dialog is DatePickerDialog date)
                    text.Append(" date ").Append(new DateTime(date.Year, date.MonthOfYear + 1, date.DayOfMonth).ToString("yyyy-MM-dd"));
            }
            text.AppendLine();
            PrintView(text, dialog.Window.DecorView, 1, new Dictionary<View, string>(), new Dictionary<object, string>());
            EditText[] fields = Shown(dialog.Window.DecorView).OfType<EditText>().Where(f => f.Enabled).ToArray();
            for (int i = 0; i < fields.Length; i++)
            {
                if (IdName(fields[i].Id) == null)
                    text.Append("  field ").Append(i).Append(State(fields[i])).AppendLine();
            }
        }

        private static string MenuItemText(OptionsMenuItem item)
        {
            string name = IdName(item.ItemId) ?? item.ItemId.ToString();
            string title = item.TitleFormatted?.ToString();
            if (string.IsNullOrEmpty(title) && item.ActionView is TextView action)
                title = action.Text;
            return name + Quoted(title) + (item.IsEnabled ? string.Empty : " (disabled)");
        }
    }
}
