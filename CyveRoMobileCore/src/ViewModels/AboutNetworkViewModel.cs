/*
 * Shows the network configurations held by BackOfficeConfigService and the server details of the
 * selected one. Setting CurrentConfig asks the service to switch configuration asynchronously.
 * Lines and CurrentConfig are announced as changed only when that switch task completes, so
 * bindings re-read them after the change. Lines is rebuilt from CurrentConfig on every read.
 */
using System.Collections.Generic;
using System.Linq;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class AboutNetworkViewModel : LifeViewModel
    {
        public AboutNetworkViewModel(ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService)
            : base(
                checkAuthService,
                progressView,
                messDial,
                transService,
                backOfficeConfigService,
                navigationService,
                mvxLogProvider,
                cultureAndGlobalizationService,
                newControlService)
        {
        }

        /// <summary>
        /// Falls back to an empty list when the service has no list, so a bound view never receives
        /// null.
        /// </summary>
        public IEnumerable<Config> Configs => BackOfficeConfigService.ConfList ?? new List<Config>();

        public Config CurrentConfig
        {
            get => BackOfficeConfigService.CurrentConfig;
            // The setter returns before the switch finishes, and the getter keeps returning the
            // old config until ChooseConfigAsync completes. value must not be null, because its
            // Name is read. ContinueWith without options runs the notifications whether the task
            // succeeded or failed.
            set =>
                BackOfficeConfigService.ChooseConfigAsync(value.Name).ContinueWith(t =>
                {
                    RaisePropertyChanged(() => Lines);
                    RaisePropertyChanged(() => CurrentConfig);
                });
        }

        public List<LabelValueVM> Lines
        {
            get
            {
                var l = new List<LabelValueVM>();
                // With no current config the list stays empty. Each row gets lambdas instead of
                // strings, and the value lambdas read CurrentConfig again whenever they are
                // invoked.
                if (CurrentConfig != null)
                {
                    l.Add(new LabelValueVM(() => TranslationsService.GetLabel(Label.ServeurProtocol), () => CurrentConfig.ServerProtocol));
                    l.Add(new LabelValueVM(() => TranslationsService.GetLabel(Label.ServeurHost), () => CurrentConfig.ServerHost));
                    // The port is formatted with the current culture, so digit grouping can differ
                    // between devices.
                    l.Add(new LabelValueVM(() => TranslationsService.GetLabel(Label.ServeurPort), () => CurrentConfig.ServerPort.ToString(System.Globalization.CultureInfo.CurrentCulture)));
                    l.Add(new LabelValueVM(() => TranslationsService.GetLabel(Label.BopVersion), () => CurrentConfig.ProductName.ToString()));
                    l.Add(new LabelValueVM(() => TranslationsService.GetLabel(Label.WsPrefix), () => CurrentConfig.PrefixWS));
                }

                return l;
            }
        }

        /// <summary>
        /// The picker shows only with two or more configs. A single config gives Count 1, so the
        /// result is false, and a null list is also false.
        /// </summary>
        public bool NetConfigChoiceVisible =>
            BackOfficeConfigService.ConfList != null && BackOfficeConfigService.ConfList.Count() > 1;
        public string ConfigLabel => TranslationsService.GetLabel(Label.Configurations).ToUpper();
        public string ServerLabel => TranslationsService.GetLabel(Label.Serveur).ToUpper();
    }
}
