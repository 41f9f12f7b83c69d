// Stand-in for MvvmCross.Binding.BindingContext.MvxBindingContext (MvvmCross binding).
using System;
using System.Collections.Generic;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// Holds the bindings of a view; setting the data context passes it to each of them.
    /// </summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        private object dataContext;

        /// <summary>A context with the data context (may be null).</summary>
        public MvxBindingContext(object dataContext = null)
        {
            this.dataContext = dataContext;
        }

        /// <inheritdoc />
        public event EventHandler DataContextChanged;

        /// <inheritdoc />
        public object DataContext
        {
            get
            {
                return dataContext;
            }
            set
            {
                dataContext = value;
                foreach (var binding in Bindings())
                {
                    binding.Value.DataContext = value;
                }
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            lock (bindings)
            {
                bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
            }
        }

        /// <summary>Ends the bindings of the target.</summary>
        public void ClearBindings(object target)
        {
            foreach (var binding in Bindings())
            {
                if (ReferenceEquals(binding.Key, target))
                {
                    lock (bindings)
                    {
                        bindings.Remove(binding);
                    }
                    binding.Value.Dispose();
                }
            }
        }

        /// <inheritdoc />
        public void ClearAllBindings()
        {
            var all = Bindings();
            lock (bindings)
            {
                bindings.Clear();
            }
            foreach (var binding in all)
            {
                binding.Value.Dispose();
            }
        }

        private KeyValuePair<object, IMvxUpdateableBinding>[] Bindings()
        {
            lock (bindings)
            {
                return bindings.ToArray();
            }
        }
    }
}
