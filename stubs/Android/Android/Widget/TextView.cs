// Stand-in for Android.Widget.TextView: a view showing text; keeps its text, hint, font, colour, size, gravity,
// input type and compound drawables, and tells its watchers and TextChanged listeners about changes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// Shows text.
    /// </summary>
    public class TextView : View
    {
        private readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        private readonly Drawable[] compoundDrawables = new Drawable[4];
        private string text = string.Empty;
        private ICharSequence formatted;

        /// <summary>
        /// Creates an empty text view.
        /// </summary>
        public TextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a text view from layout attributes (text, hint).
        /// </summary>
        public TextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            string value = XmlAttributeSet.AndroidValue(attrs, "text");
            if (value != null)
                text = ResourceTable.Resolve(value);
            string hint = XmlAttributeSet.AndroidValue(attrs, "hint");
            if (hint != null)
                Hint = ResourceTable.Resolve(hint);
        }

        /// <summary>
        /// Creates a text view from layout attributes and a default style.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates a text view from layout attributes and default styles.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java text view.
        /// </summary>
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Raised after the text changed.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Raised before the text changes.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        /// <summary>
        /// Raised once the change is done.
        /// </summary>
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        /// <summary>
        /// The text; setting it tells the watchers and listeners.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                SetText(value, null);
            }
        }

        /// <summary>
        /// The text with its spans; setting it tells the watchers and listeners.
        /// </summary>
        public virtual ICharSequence TextFormatted
        {
            get
            {
                return formatted ?? new Java.Lang.String(text);
            }
            set
            {
                SetText(value?.ToString(), value);
            }
        }

        /// <summary>
        /// Text shown while empty.
        /// </summary>
        public string Hint { get; set; }

        /// <summary>
        /// Font of the text.
        /// </summary>
        public virtual Typeface Typeface { get; set; }

        /// <summary>
        /// Text size (scaled pixels).
        /// </summary>
        public virtual float TextSize { get; set; } = 14f;

        /// <summary>
        /// Placement of the text.
        /// </summary>
        public virtual GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Left;

        /// <summary>
        /// Kind of input the view takes.
        /// </summary>
        public virtual InputTypes InputType { get; set; }

        /// <summary>
        /// Colour of the text (ARGB).
        /// </summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        /// <summary>
        /// True when the text is kept on one line.
        /// </summary>
        public bool IsSingleLine { get; private set; }

        /// <summary>
        /// True when the cursor shows.
        /// </summary>
        public bool IsCursorVisible { get; private set; } = true;

        /// <summary>
        /// Sets the text colour.
        /// </summary>
        public virtual void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
        }

        /// <summary>
        /// Sets the input type without changing how the text shows.
        /// </summary>
        public virtual void SetRawInputType(InputTypes type)
        {
            InputType = type;
        }

        /// <summary>
        /// Keeps the text on one line, or not.
        /// </summary>
        public virtual void SetSingleLine(bool singleLine)
        {
            IsSingleLine = singleLine;
        }

        /// <summary>
        /// Shows or hides the cursor.
        /// </summary>
        public virtual void SetCursorVisible(bool visible)
        {
            IsCursorVisible = visible;
        }

        /// <summary>
        /// Sets the drawables around the text from drawable resources (0 for none).
        /// </summary>
        public virtual void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
            int[] ids = { left, top, right, bottom };
            for (int i = 0; i < ids.Length; i++)
                compoundDrawables[i] = ids[i] == 0 ? null : Resources.GetDrawable(ids[i]);
        }

        /// <summary>
        /// The drawables left, top, right and bottom of the text.
        /// </summary>
        public Drawable[] GetCompoundDrawables()
        {
            return (Drawable[])compoundDrawables.Clone();
        }

        /// <summary>
        /// Adds a watcher of the text.
        /// </summary>
        public virtual void AddTextChangedListener(ITextWatcher watcher)
        {
            watchers.Add(watcher);
        }

        /// <summary>
        /// Removes a watcher of the text.
        /// </summary>
        public virtual void RemoveTextChangedListener(ITextWatcher watcher)
        {
            watchers.Remove(watcher);
        }

        private void SetText(string value, ICharSequence spans)
        {
            value = value ?? string.Empty;
            string old = text;
            ICharSequence oldText = new Java.Lang.String(old);
            foreach (ITextWatcher watcher in watchers.ToArray())
                watcher.BeforeTextChanged(oldText, 0, old.Length, value.Length);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(oldText, 0, old.Length, value.Length));
            text = value;
            formatted = spans;
            ICharSequence newText = TextFormatted;
            foreach (ITextWatcher watcher in watchers.ToArray())
                watcher.OnTextChanged(newText, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(newText, 0, old.Length, value.Length));
            IEditable editable = new SpannableStringBuilder(value);
            foreach (ITextWatcher watcher in watchers.ToArray())
                watcher.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }
    }
}
