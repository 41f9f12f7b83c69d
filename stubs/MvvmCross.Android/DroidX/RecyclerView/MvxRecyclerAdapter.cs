// Stand-in for MvvmCross.DroidX.RecyclerView.MvxRecyclerAdapter (MvvmCross RecyclerView).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.DroidX.RecyclerView
{
    /// <summary>
    /// Adapter over a bound list: each row is the layout the template selector gives for the item (a text
    /// view showing the item when there is none), bound to the item; a list that reports changes refreshes
    /// the rows.
    /// </summary>
    public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        private readonly IMvxAndroidBindingContext bindingContext;
        private IEnumerable itemsSource;
        private IMvxTemplateSelector itemTemplateSelector;
        private ICommand itemClick;
        private ICommand itemLongClick;

        /// <summary>An adapter inflating rows with the binding context of the layout being inflated.</summary>
        public MvxRecyclerAdapter() : this(MvxAndroidBindingContextHelpers.Current())
        {
        }

        /// <summary>An adapter inflating rows with the binding context's inflater.</summary>
        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            this.bindingContext = bindingContext;
        }

        /// <summary>The managed peer of a Java adapter.</summary>
        protected MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The items.</summary>
        [MvxSetToNullAfterBinding]
        public virtual IEnumerable ItemsSource
        {
            get
            {
                return itemsSource;
            }
            set
            {
                if (ReferenceEquals(itemsSource, value))
                {
                    return;
                }
                if (itemsSource is INotifyCollectionChanged oldCollection)
                {
                    oldCollection.CollectionChanged -= OnItemsSourceCollectionChanged;
                }
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged newCollection)
                {
                    newCollection.CollectionChanged += OnItemsSourceCollectionChanged;
                }
                NotifyDataSetChanged();
            }
        }

        /// <summary>Chooses each row's layout; a new one remakes the rows.</summary>
        public virtual IMvxTemplateSelector ItemTemplateSelector
        {
            get
            {
                return itemTemplateSelector;
            }
            set
            {
                if (itemTemplateSelector == value)
                {
                    return;
                }
                itemTemplateSelector = value;
                RefreshRows();
            }
        }

        /// <summary>Runs with the item of a tapped row; the rows are made again with it.</summary>
        public ICommand ItemClick
        {
            get
            {
                return itemClick;
            }
            set
            {
                if (itemClick != value)
                {
                    itemClick = value;
                    RefreshRows();
                }
            }
        }

        /// <summary>Runs with the item of a long-pressed row; the rows are made again with it.</summary>
        public ICommand ItemLongClick
        {
            get
            {
                return itemLongClick;
            }
            set
            {
                if (itemLongClick != value)
                {
                    itemLongClick = value;
                    RefreshRows();
                }
            }
        }

        /// <inheritdoc />
        public override int ItemCount => itemsSource.Count();

        /// <summary>The item at the position.</summary>
        public virtual object GetItem(int position)
        {
            return itemsSource.ElementAt(position);
        }

        /// <inheritdoc />
        public override int GetItemViewType(int position)
        {
            return itemTemplateSelector?.GetItemViewType(GetItem(position)) ?? 0;
        }

        /// <inheritdoc />
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var layoutId = itemTemplateSelector?.GetItemLayoutId(viewType) ?? 0;
            var inflater = (bindingContext as MvxAndroidBindingContext)?.LayoutInflater ?? LayoutInflater.FromContext(parent.Context);
            var rowContext = new MvxAndroidBindingContext(parent.Context, () => inflater);
            var view = layoutId == 0 ? new TextView(parent.Context) : rowContext.BindingInflate(layoutId, parent, false);
            return new MvxRecyclerViewHolder(view, rowContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick,
            };
        }

        /// <inheritdoc />
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var item = GetItem(position);
            if (holder is MvxRecyclerViewHolder bound)
            {
                bound.DataContext = item;
                var hasTemplate = (itemTemplateSelector?.GetItemLayoutId(bound.ItemViewType) ?? 0) != 0;
                if (!hasTemplate && bound.ItemView is TextView text)
                {
                    text.Text = item?.ToString();
                }
            }
        }

        /// <inheritdoc />
        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            (holder as MvxRecyclerViewHolder)?.OnViewRecycled();
        }

        private void RefreshRows()
        {
            if (itemsSource != null)
            {
                NotifyDataSetChanged();
            }
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }
    }
}
