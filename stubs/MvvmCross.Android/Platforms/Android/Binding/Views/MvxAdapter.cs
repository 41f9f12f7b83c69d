// Stand-in for MvvmCross.Platforms.Android.Binding.Views.MvxAdapter (MvvmCross Android binding).
using System;
using System.Collections;
using System.Collections.Specialized;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// Adapter over a bound list: each row is the item template bound to the item (a text view showing the
    /// item when there is no template); a list that reports changes refreshes the rows.
    /// </summary>
    public class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        private IEnumerable itemsSource;
        private int itemTemplateId;
        private int dropDownItemTemplateId;

        /// <summary>An adapter binding in the binding context of the layout being inflated.</summary>
        public MvxAdapter(Context context) : this(context, MvxAndroidBindingContextHelpers.Current())
        {
        }

        /// <summary>An adapter whose rows inflate with the binding context's inflater.</summary>
        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext;
        }

        /// <summary>The managed peer of a Java adapter.</summary>
        protected MvxAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The context rows are made in.</summary>
        protected Context Context { get; }

        /// <summary>The binding context of the list's layout (its inflater makes the rows).</summary>
        protected IMvxAndroidBindingContext BindingContext { get; }

        /// <inheritdoc />
        [MvxSetToNullAfterBinding]
        public virtual IEnumerable ItemsSource
        {
            get
            {
                return itemsSource;
            }
            set
            {
                SetItemsSource(value);
            }
        }

        /// <inheritdoc />
        public virtual int ItemTemplateId
        {
            get
            {
                return itemTemplateId;
            }
            set
            {
                if (itemTemplateId != value)
                {
                    itemTemplateId = value;
                    if (itemsSource != null)
                    {
                        NotifyDataSetChanged();
                    }
                }
            }
        }

        /// <inheritdoc />
        public virtual int DropDownItemTemplateId
        {
            get
            {
                return dropDownItemTemplateId;
            }
            set
            {
                if (dropDownItemTemplateId != value)
                {
                    dropDownItemTemplateId = value;
                    if (itemsSource != null)
                    {
                        NotifyDataSetChanged();
                    }
                }
            }
        }

        /// <inheritdoc />
        public override int Count => itemsSource.Count();

        /// <inheritdoc />
        public override Java.Lang.Object GetItem(int position)
        {
            return JavaObject.Wrap(GetRawItem(position));
        }

        /// <inheritdoc />
        public virtual object GetRawItem(int position)
        {
            return itemsSource.ElementAt(position);
        }

        /// <inheritdoc />
        public virtual int GetPosition(object value)
        {
            return itemsSource.GetPosition(value);
        }

        /// <inheritdoc />
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <inheritdoc />
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent, ItemTemplateId);
        }

        /// <inheritdoc />
        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent, DropDownItemTemplateId);
        }

        /// <summary>Replaces the list: stops following the old one, follows the new one if it reports changes, refreshes.</summary>
        protected virtual void SetItemsSource(IEnumerable value)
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

        /// <summary>The row of the item at the position with the template.</summary>
        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            if (itemsSource == null || position < 0 || position >= Count)
            {
                return null;
            }
            return GetBindableView(convertView, GetRawItem(position), parent, templateId);
        }

        /// <summary>
        /// A row bound to the item: the recycled view when it has the same template, else a new one; with no
        /// template, a text view showing the item.
        /// </summary>
        protected virtual View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            if (templateId == 0)
            {
                var text = convertView as TextView ?? new TextView(Context ?? parent.Context);
                text.Text = dataContext?.ToString();
                return text;
            }
            if (convertView is MvxListItemView recycled && recycled.TemplateId == templateId)
            {
                recycled.DataContext = dataContext;
                return recycled;
            }
            var context = Context ?? parent.Context;
            var inflater = (BindingContext as MvxAndroidBindingContext)?.LayoutInflater ?? LayoutInflater.FromContext(context);
            return new MvxListItemView(context, inflater, dataContext, templateId);
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }
    }
}
