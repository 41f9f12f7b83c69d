/*
 * A view model hosted inside a parent view, holding selection, visibility, required and rights
 * state. It receives the parent view's lifecycle (created, appearing, appeared, disappearing,
 * disappeared, destroyed) through the Parent methods, and selection changes through ViewSelected
 * and ViewDeselected. InitializeChild is its asynchronous setup.
 */
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface IChildViewModel : IMvxViewModel
    {
        bool ParentIsVisible { get; set; }
        bool Required { get; }
        bool Selected { get; set; }
        ControlInfo ViewRight { get; set; }
        string ViewTitle { get; }

        Task InitializeChild();
        void ParentViewAppeared();
        void ParentViewAppearing();
        void ParentViewCreated();
        void ParentViewDestroy(bool viewFinishing);
        void ParentViewDisappeared();
        void ParentViewDisappearing();
        void ViewDeselected();
        void ViewSelected();
    }
}
