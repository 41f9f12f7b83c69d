// Stand-in for MvvmCross.Platforms.Android.Views.MvxChildViewModelCache (MvvmCross Android platform): parks a view
// model built by navigation until the activity started for it picks it up by the key put in the intent.
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// View models by key; each cached one gets a new key.
    /// </summary>
    public class MvxChildViewModelCache
    {
        /// <summary>Name of the intent extra holding the key.</summary>
        public const string IntentKey = "MvxSubViewModelKey";

        private readonly Dictionary<int, IMvxViewModel> viewModels = new Dictionary<int, IMvxViewModel>();
        private int lastKey;

        /// <summary>Parks the view model; returns its key.</summary>
        public int Cache(IMvxViewModel viewModel)
        {
            lock (viewModels)
            {
                viewModels[++lastKey] = viewModel;
                return lastKey;
            }
        }

        /// <summary>Takes the view model of the key out of the cache; null when there is none.</summary>
        public IMvxViewModel GetAndClear(int key)
        {
            lock (viewModels)
            {
                if (!viewModels.TryGetValue(key, out var viewModel))
                {
                    return null;
                }
                viewModels.Remove(key);
                return viewModel;
            }
        }
    }
}
