// Stand-in for MvvmCross.DroidX.RecyclerView.MvxRecyclerViewHolder (MvvmCross RecyclerView).
using System;
using System.Windows.Input;
using Android.Views;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.DroidX.RecyclerView
{
    /// <summary>
    /// A row: its views bound to the row's item (DataContext); a tap (long press) on the row runs the list's
    /// ItemClick (ItemLongClick) command with the item.
    /// </summary>
    public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, IMvxBindingContextOwner
    {
        /// <summary>A row of the view, bound in the context.</summary>
        public MvxRecyclerViewHolder(View itemView, IMvxBindingContext context) : base(itemView)
        {
            BindingContext = context;
            itemView.Click += OnItemViewClick;
            itemView.LongClick += OnItemViewLongClick;
        }

        /// <inheritdoc />
        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>The row's item.</summary>
        public object DataContext
        {
            get
            {
                return BindingContext.DataContext;
            }
            set
            {
                BindingContext.DataContext = value;
            }
        }

        /// <summary>Runs with the item when the row is tapped.</summary>
        public ICommand Click { get; set; }

        /// <summary>Runs with the item when the row is long-pressed.</summary>
        public ICommand LongClick { get; set; }

        /// <summary>The row left the list: its bindings end.</summary>
        public virtual void OnViewRecycled()
        {
            BindingContext.ClearAllBindings();
            BindingContext.DataContext = null;
        }

        private void OnItemViewClick(object sender, EventArgs e)
        {
            Run(Click);
        }

        private void OnItemViewLongClick(object sender, View.LongClickEventArgs e)
        {
            e.Handled = Run(LongClick);
        }

        private bool Run(ICommand command)
        {
            var item = DataContext;
            if (command == null || !command.CanExecute(item))
            {
                return false;
            }
            command.Execute(item);
            return true;
        }
    }
}
