/*
 * Builds the About screen rows from the device app version, the product name and the back-office
 * version data. Initialize clears IsBusy and then loads the version once through boService. Lines
 * is announced as changed after the load. Every row is added only when its value is present, so
 * fields that are unknown or not yet loaded are left out instead of shown blank. Load errors are
 * reported in an Alert dialog and leave boVers as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class AboutViewModel : LifeViewModel
    {
        private readonly ITemplateService<BackOfficeVersion> boService;
        private readonly IDeviceInfo deviceInfo;
        private readonly ITypeToUrlService typeToUrlService;
        /// <summary>
        /// Starts as an empty instance, so Lines can be read before the load finishes without any
        /// null checks.
        /// </summary>
        private BackOfficeVersion boVers = new BackOfficeVersion();

        public AboutViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            IMvxLogProvider mvxLogProvider,
            ITemplateService<BackOfficeVersion> boService,
            ITypeToUrlService typeToUrlService,
            IDeviceInfo deviceInfo,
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
            this.boService = boService;
            this.typeToUrlService = typeToUrlService;
            this.deviceInfo = deviceInfo;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Cleared here because UpdateBOVersionAsync returns at once while IsBusy is true.
            IsBusy = false;
            await UpdateBOVersionAsync();
        }

        public List<LabelValueVM> Lines
        {
            get
            {
                var options = new List<LabelValueVM>();

                if (!string.IsNullOrEmpty(deviceInfo.AppVersion))
                    options.Add(new LabelValueVM(TranslationsService.GetLabel(Label.Version), deviceInfo.AppVersion));

                // ProductName returns a nullable value, so the row appears only when it has a
                // value, and it is called a second time to format that value.
                if (typeToUrlService.ProductName().HasValue)
                    options.Add(new LabelValueVM(TranslationsService.GetLabel(Label.BopVersion), typeToUrlService.ProductName().ToString()));
                if (!string.IsNullOrEmpty(boVers.BackOfficeVersion))
                    options.Add(new LabelValueVM(TranslationsService.GetLabel(Label.BoVersion), boVers.BackOfficeVersion));
                if (!string.IsNullOrEmpty(boVers.BackOfficeDatabaseType))
                    options.Add(new LabelValueVM(TranslationsService.GetLabel(Label.BopDbType), boVers.BackOfficeDatabaseType));
                if (!string.IsNullOrEmpty(boVers.BackOfficeDatabaseName))
                    options.Add(new LabelValueVM(TranslationsService.GetLabel(Label.BopDbName), boVers.BackOfficeDatabaseName));
                if (!string.IsNullOrEmpty(boVers.BackOfficeDatabaseVersion))
                    options.Add(new LabelValueVM(TranslationsService.GetLabel(Label.BopDbVersion), boVers.BackOfficeDatabaseVersion));

                return options;
            }
        }

        public string TitleViewLabel => TranslationsService.GetLabel(Label.HOME_ABOUT_SECTION);

        private async Task UpdateBOVersionAsync()
        {
            // Skips the load while another load is running. The early return comes before the try
            // block, so the finally block does not run in that case.
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                ProgressView.ShowProgressView(TranslationsService.GetLabel(Label.LabelPleaseWait));

                var versions = await boService.GetItemsAsync();
                // An empty result becomes a blank version object, so Lines then shows only the app
                // version and product rows.
                boVers = versions.FirstOrDefault() ?? new BackOfficeVersion();

                ProgressView.HideProgressView();
                // Notifies only after boVers has been replaced, so the view rebuilds the rows with
                // the loaded values.
                await RaisePropertyChanged(() => Lines);
            }
            catch (GMException e)
            {
                ProgressView.HideProgressView();
                // GMException provides its own display text, which is shown under the Alert title.
                MessageDialog.SendMessage(e.GetDisplaybleMessage(), TranslationsService.GetLabel(Label.Alert));
            }
            catch (Exception ex)
            {
                ProgressView.HideProgressView();
                // Prefers the inner exception's message. For an exception that wraps another, the
                // user sees the wrapped cause instead of the outer text.
                var errMess = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                MessageDialog.SendMessage(errMess, TranslationsService.GetLabel(Label.Alert));
            }
            finally
            {
                // Resetting IsBusy after both success and failure lets a later call load again.
                IsBusy = false;
                ProgressView.HideProgressView();
            }
        }
    }
}
