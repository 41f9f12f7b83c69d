// Stand-in for MvvmCross.DroidX.RecyclerView.MvxRecyclerView (MvvmCross RecyclerView).
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.DroidX.RecyclerView
{
    /// <summary>
    /// A recycler view over a bound list (ItemsSource) whose rows come from the layout's MvxItemTemplate, or
    /// from the template selector named by MvxTemplateSelector or set in code; ItemClick and ItemLongClick
    /// run with the row's item.
    /// </summary>
    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        /// <summary>A list with an MvxRecyclerAdapter.</summary>
        public MvxRecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0, new MvxRecyclerAdapter())
        {
        }

        /// <summary>A list with an MvxRecyclerAdapter.</summary>
        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs, defStyle, new MvxRecyclerAdapter())
        {
        }

        /// <summary>A list with the adapter, its template (selector) read from the layout.</summary>
        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, MvxRecyclerAdapter adapter) : base(context, attrs, defStyle)
        {
            if (adapter == null)
            {
                return;
            }
            SetLayoutManager(new LinearLayoutManager(context));
            adapter.ItemTemplateSelector = BuildItemTemplateSelector(context, attrs);
            Adapter = adapter;
        }

        /// <summary>The managed peer of a Java list.</summary>
        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The adapter; a new one takes over the old one's items, selector and commands.</summary>
        public MvxRecyclerAdapter Adapter
        {
            get
            {
                return GetAdapter() as MvxRecyclerAdapter;
            }
            set
            {
                var existing = Adapter;
                if (existing == value)
                {
                    return;
                }
                if (existing != null && value != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateSelector = existing.ItemTemplateSelector;
                    value.ItemClick = existing.ItemClick;
                    value.ItemLongClick = existing.ItemLongClick;
                }
                SetAdapter(value);
            }
        }

        /// <summary>The items.</summary>
        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get
            {
                return Adapter.ItemsSource;
            }
            set
            {
                Adapter.ItemsSource = value;
            }
        }

        /// <summary>The row layout of every item (replaces the template selector).</summary>
        public int ItemTemplateId
        {
            get
            {
                return Adapter.ItemTemplateSelector?.ItemTemplateId ?? 0;
            }
            set
            {
                Adapter.ItemTemplateSelector = new MvxDefaultTemplateSelector(value);
            }
        }

        /// <summary>Chooses each row's layout.</summary>
        public IMvxTemplateSelector ItemTemplateSelector
        {
            get
            {
                return Adapter.ItemTemplateSelector;
            }
            set
            {
                Adapter.ItemTemplateSelector = value;
            }
        }

        /// <summary>Runs with the item of a tapped row.</summary>
        public ICommand ItemClick
        {
            get
            {
                return Adapter.ItemClick;
            }
            set
            {
                Adapter.ItemClick = value;
            }
        }

        /// <summary>Runs with the item of a long-pressed row.</summary>
        public ICommand ItemLongClick
        {
            get
            {
                return Adapter.ItemLongClick;
            }
            set
            {
                Adapter.ItemLongClick = value;
            }
        }

        private static IMvxTemplateSelector BuildItemTemplateSelector(Context context, IAttributeSet attrs)
        {
            var templateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            var selectorName = MvxAttributeHelpers.ReadTemplateSelectorClassName(context, attrs);
            if (string.IsNullOrEmpty(selectorName))
            {
                return new MvxDefaultTemplateSelector(templateId);
            }
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(selectorName, false)).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException($"Template selector {selectorName} not found");
            var selector = (IMvxTemplateSelector)Activator.CreateInstance(type, true);
            selector.ItemTemplateId = templateId;
            return selector;
        }
    }
}
