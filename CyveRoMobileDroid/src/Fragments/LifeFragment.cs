/*
 * MvvmCross fragment base that accepts only view models deriving from LifeViewModel; it adds no
 * behaviour of its own.
 */
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace CyveRo.Mobile.Droid.Fragments
{
    public abstract class LifeFragment<TViewModel> : MvxFragment<TViewModel>
            where TViewModel : LifeViewModel
    {
    }
}
