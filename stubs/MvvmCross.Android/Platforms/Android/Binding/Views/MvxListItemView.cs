// Stand-in for MvvmCross.Platforms.Android.Binding.Views.MvxListItemView (MvvmCross Android binding): a list row.
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// A row holding its template's views, bound to the row's item through its own binding context.
    /// </summary>
    public class MvxListItemView : FrameLayout, IMvxBindingContextOwner
    {
        /// <summary>Inflates the template bound to the item.</summary>
        public MvxListItemView(Context context, LayoutInflater inflater, object dataContext, int templateId) : base(context)
        {
            TemplateId = templateId;
            BindingContext = new MvxAndroidBindingContext(context, () => inflater, dataContext);
            Content = this.BindingInflate(templateId, this);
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

        /// <summary>The template's layout id.</summary>
        public int TemplateId { get; }

        /// <summary>The inflated template (this row).</summary>
        public View Content { get; }
    }
}
