// Stand-in for MvvmCross' source steps (MvvmCross.Binding.Bindings.Source): reads and writes a property path such as
// "Order.Lines[2].Quantity" on a data context and tells when any object along the path changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Source
{
    /// <summary>
    /// A property path observed on a root object: property names separated by dots, list or dictionary
    /// indexes in brackets; an empty path or "." is the root itself. Changed is raised when an object of
    /// the path raises PropertyChanged for the next step (or for every property), or a list on the path
    /// changes.
    /// </summary>
    public sealed class MvxSourcePathBinding : IDisposable
    {
        private readonly List<Step> steps;
        private readonly List<Action> unsubscribers = new List<Action>();
        private object root;

        /// <summary>Parses the path; the root is set later.</summary>
        public MvxSourcePathBinding(string path)
        {
            Path = path ?? string.Empty;
            steps = Parse(Path);
        }

        /// <summary>Raised when the value at the end of the path may have changed.</summary>
        public event EventHandler Changed;

        /// <summary>The path as written.</summary>
        public string Path { get; }

        /// <summary>The object the path starts from (the data context).</summary>
        public object Root
        {
            get
            {
                return root;
            }
            set
            {
                root = value;
                Subscribe();
            }
        }

        /// <summary>
        /// Type of the property at the end of the path when it can be found, else the type of the current
        /// value, else object.
        /// </summary>
        public Type ValueType
        {
            get
            {
                if (steps.Count == 0)
                {
                    return root?.GetType() ?? typeof(object);
                }
                if (TryWalk(steps.Count - 1, out var parent) && parent != null)
                {
                    var last = steps[steps.Count - 1];
                    if (!last.IsIndexer)
                    {
                        var property = parent.GetType().FindProperty(last.Name);
                        if (property != null)
                        {
                            return property.PropertyType;
                        }
                    }
                }
                return TryGetValue(out var value) && value != null ? value.GetType() : typeof(object);
            }
        }

        /// <summary>The value at the end of the path; false when a step cannot be taken (null on the way, no such property, index outside the list).</summary>
        public bool TryGetValue(out object value)
        {
            return TryWalk(steps.Count, out value);
        }

        /// <summary>Writes the value at the end of the path (converted to the property's type); false when it cannot be written.</summary>
        public bool TrySetValue(object value)
        {
            if (steps.Count == 0 || !TryWalk(steps.Count - 1, out var parent) || parent == null)
            {
                return false;
            }
            var last = steps[steps.Count - 1];
            if (last.IsIndexer)
            {
                if (parent is IList list && last.Key is int index && index >= 0 && index < list.Count)
                {
                    list[index] = value;
                    return true;
                }
                if (parent is IDictionary dictionary)
                {
                    dictionary[last.Key] = value;
                    return true;
                }
                return false;
            }
            var property = parent.GetType().FindProperty(last.Name);
            if (property == null || !property.CanWrite || property.SetMethod?.IsPublic != true)
            {
                return false;
            }
            property.SetValue(parent, property.PropertyType.MakeSafeValue(value));
            return true;
        }

        /// <summary>Stops observing.</summary>
        public void Dispose()
        {
            Unsubscribe();
            Changed = null;
        }

        private bool TryWalk(int count, out object value)
        {
            value = root;
            for (var i = 0; i < count; i++)
            {
                if (value == null || !steps[i].TryRead(value, out value))
                {
                    value = null;
                    return false;
                }
            }
            return true;
        }

        private void Subscribe()
        {
            Unsubscribe();
            var current = root;
            for (var i = 0; i < steps.Count && current != null; i++)
            {
                Watch(current, steps[i]);
                if (!steps[i].TryRead(current, out current))
                {
                    break;
                }
            }
        }

        private void Watch(object source, Step step)
        {
            if (source is INotifyPropertyChanged notifying)
            {
                PropertyChangedEventHandler handler = (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step.Name || (step.IsIndexer && e.PropertyName == "Item[]"))
                    {
                        OnPathChanged();
                    }
                };
                notifying.PropertyChanged += handler;
                unsubscribers.Add(() => notifying.PropertyChanged -= handler);
            }
            if (step.IsIndexer && source is INotifyCollectionChanged collection)
            {
                NotifyCollectionChangedEventHandler handler = (sender, e) => OnPathChanged();
                collection.CollectionChanged += handler;
                unsubscribers.Add(() => collection.CollectionChanged -= handler);
            }
        }

        private void Unsubscribe()
        {
            foreach (var unsubscribe in unsubscribers)
            {
                unsubscribe();
            }
            unsubscribers.Clear();
        }

        private void OnPathChanged()
        {
            // An object before the end of the path may have been replaced: watch the new ones.
            Subscribe();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private static List<Step> Parse(string path)
        {
            var parsed = new List<Step>();
            var name = new StringBuilder();
            for (var i = 0; i < path.Length; i++)
            {
                var c = path[i];
                if (c == '.' || c == '[')
                {
                    if (name.Length > 0)
                    {
                        parsed.Add(new Step(name.ToString().Trim(), null));
                        name.Clear();
                    }
                    if (c == '[')
                    {
                        var end = path.IndexOf(']', i);
                        if (end < 0)
                        {
                            throw new FormatException($"Missing ] in binding path '{path}'");
                        }
                        parsed.Add(new Step(null, ParseKey(path.Substring(i + 1, end - i - 1).Trim())));
                        i = end;
                    }
                }
                else if (!char.IsWhiteSpace(c) || name.Length > 0)
                {
                    name.Append(c);
                }
            }
            if (name.ToString().Trim().Length > 0)
            {
                parsed.Add(new Step(name.ToString().Trim(), null));
            }
            return parsed;
        }

        private static object ParseKey(string text)
        {
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
            {
                return text.Substring(1, text.Length - 2);
            }
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index) ? (object)index : text;
        }

        private sealed class Step
        {
            public Step(string name, object key)
            {
                Name = name;
                Key = key;
            }

            public string Name { get; }

            public object Key { get; }

            public bool IsIndexer => Name == null;

            public bool TryRead(object source, out object value)
            {
                value = null;
                if (!IsIndexer)
                {
                    var property = source.GetType().FindProperty(Name);
                    if (property == null || !property.CanRead || property.GetMethod?.IsPublic != true)
                    {
                        return false;
                    }
                    return TryInvoke(() => property.GetValue(source), out value);
                }
                if (source is IList list && Key is int index)
                {
                    if (index < 0 || index >= list.Count)
                    {
                        return false;
                    }
                    value = list[index];
                    return true;
                }
                if (source is IDictionary dictionary)
                {
                    if (!dictionary.Contains(Key))
                    {
                        return false;
                    }
                    value = dictionary[Key];
                    return true;
                }
                var indexer = source.GetType().GetProperty("Item", BindingFlags.Public | BindingFlags.Instance, null, null, new[] { Key.GetType() }, null);
                if (indexer == null)
                {
                    return false;
                }
                return TryInvoke(() => indexer.GetValue(source, new[] { Key }), out value);
            }

            // As in MvvmCross, a getter that throws leaves the path without a value; the failure is logged.
            private bool TryInvoke(Func<object> read, out object value)
            {
                try
                {
                    value = read();
                    return true;
                }
                catch (TargetInvocationException e)
                {
                    MvxBindingLog.Error(e.InnerException, $"Reading {(IsIndexer ? "[" + Key + "]" : Name)} failed");
                    value = null;
                    return false;
                }
            }
        }
    }
}
