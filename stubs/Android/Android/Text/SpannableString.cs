// Stand-in for Android.Text.SpannableString: text with style spans attached to ranges.
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Fixed text carrying spans.
    /// </summary>
    public class SpannableString : Object, ICharSequence
    {
        private readonly string text;
        private readonly List<Span> spans = new List<Span>();

        /// <summary>
        /// Spannable text of the string.
        /// </summary>
        public SpannableString(string source)
        {
            text = source ?? string.Empty;
        }

        /// <summary>
        /// Spans attached, in order.
        /// </summary>
        public IReadOnlyList<Span> Spans
        {
            get
            {
                return spans;
            }
        }

        /// <summary>
        /// Attaches a span (e.g. UnderlineSpan) to a range.
        /// </summary>
        public virtual void SetSpan(Object what, int start, int end, SpanTypes flags)
        {
            spans.Add(new Span(what, start, end));
        }

        /// <summary>
        /// Number of characters.
        /// </summary>
        public int Length()
        {
            return text.Length;
        }

        /// <summary>
        /// Character at the index.
        /// </summary>
        public char CharAt(int index)
        {
            return text[index];
        }

        /// <summary>
        /// The text.
        /// </summary>
        public override string ToString()
        {
            return text;
        }

        /// <summary>
        /// A span and its range.
        /// </summary>
        public sealed class Span
        {
            internal Span(Object what, int start, int end)
            {
                What = what;
                Start = start;
                End = end;
            }

            /// <summary>The span object.</summary>
            public Object What { get; }

            /// <summary>First character.</summary>
            public int Start { get; }

            /// <summary>End (exclusive).</summary>
            public int End { get; }
        }
    }
}
