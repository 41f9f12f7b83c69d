// Stand-in for MvvmCross.ViewModels.MvxViewModelLoader (MvvmCross core).
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Builds view models through the container and runs Prepare, Prepare(param) and Initialize.
    /// </summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        private readonly IMvxIoCProvider iocProvider;
        private readonly ILogger logger;

        /// <summary>Builds through the container; Initialize failures go to the log.</summary>
        public MvxViewModelLoader(IMvxIoCProvider iocProvider, ILoggerFactory loggerFactory = null)
        {
            this.iocProvider = iocProvider;
            logger = loggerFactory?.CreateLogger(nameof(MvxViewModelLoader));
        }

        /// <inheritdoc />
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
            {
                return instanceRequest.ViewModelInstance;
            }
            var viewModel = Construct(request);
            viewModel.Prepare();
            viewModel.InitializeTask = RunInitialize(viewModel);
            return viewModel;
        }

        /// <inheritdoc />
        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param)
        {
            var viewModel = Construct(request);
            if (!(viewModel is IMvxViewModel<TParameter> withParameter))
            {
                throw new InvalidOperationException($"{request.ViewModelType.Name} does not take a {typeof(TParameter).Name} parameter");
            }
            withParameter.Prepare();
            withParameter.Prepare(param);
            viewModel.InitializeTask = RunInitialize(viewModel);
            return viewModel;
        }

        /// <summary>
        /// Builds the view model directly from the container and passes no saved-state or parameter
        /// bundles. MvvmCross's own loader instead goes through its registered view model locator.
        /// </summary>
        private IMvxViewModel Construct(MvxViewModelRequest request)
        {
            return (IMvxViewModel)iocProvider.IoCConstruct(request.ViewModelType);
        }

        private async Task RunInitialize(IMvxViewModel viewModel)
        {
            // As in MvvmCross, a failing Initialize does not fail the navigation; it is logged.
            try
            {
                await viewModel.Initialize();
            }
            catch (Exception e)
            {
                logger?.LogError(e, "Initialize of {ViewModel} failed", viewModel.GetType().Name);
            }
        }
    }
}
