/*
 * Keeps the locally stored list of back-office configurations, tracks which one is chosen, signs
 * users in per product, and switches the app to a new back office described by a QR code. A QR
 * code goes through UpdateConfigAsync to a federated or a classic path. Each path stores the
 * code's back-office version, checks compatibility, tests URLs, fetches the configs and hands them
 * to ApplyNewConfig, which persists them and reloads currentConfigService. Sign-in goes through
 * AuthenticateUser or AuthenticateFederatedUser, then UpdateConfigsFromUserConnection, then
 * settings updates, then a post-connection compatibility check, syncs and a UserConnectedMessage.
 * The shared state is confList, which LoadAsync or a config replacement must fill before it is
 * read, and PreviousVersion, a backup of the stored version that is restored when the back office
 * is incompatible.
 */
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Federation;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal.Federation;
using CyveRo.Mobile.Core.Sal.Sync;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Holds no chosen-config field of its own: the choice lives in the Choosed flags saved through
    /// dbService, and CurrentConfig is read back from currentConfigService after each save and
    /// reload.
    /// </summary>
    public class BackOfficeConfigService : IBackOfficeConfigService
    {
        #region Field
        private readonly IBackOfficeComFactory boComFactory;
        private readonly IClearDataService clearService;
        private readonly ICompatibilityService compatibilityService;
        private readonly ICurrentConfigService currentConfigService;
        private readonly IDBService dbService;
        private readonly IDefaultResourcesDownloader defResService;
        private readonly IFederationServiceFactory federationServiceFactory;
        private readonly IGlobalSyncService globalSyncService;
        private readonly ITemplateService<Language> languageServices;
        private readonly ILatestVersionService latestVersionService;
        private readonly ILogsService logsService;
        private readonly IMessageDialog messDial;
        private readonly IMvxLog mvxLog;
        private readonly IMvxMessenger mvxMessenger;
        private readonly INewControlService newControlService;
        private readonly IMainSettings settings;
        private readonly ITranslationsService translationService;
        private readonly ITemplateService<User> userServices;
        /// <summary>
        /// Starts with one free slot and allows at most one, so only one caller of the
        /// parameterless ChooseConfigAutoAsync runs at a time. The two-argument overload and the
        /// internal callers do not take it.
        /// </summary>
        private readonly SemaphoreSlim oneCheckAtATime = new SemaphoreSlim(1, 1);
        #endregion Field

        #region Constructor
        public BackOfficeConfigService(IBackOfficeComFactory boComFactory, IMessageDialog messDial,
                            IMainSettings settings, IDBService dbService, IClearDataService clearService,
                            IDefaultResourcesDownloader defResService, IGlobalSyncService globalSyncService,
                            ITemplateService<Language> languageServices, ITemplateService<User> userServices,
                            ITranslationsService translationService, ILogsService logsService, IMvxLogProvider mvxLogProvider,
                            ICurrentConfigService currentConfigService, ILatestVersionService latestVersionService,
                            ICompatibilityService compatibilityService, IFederationServiceFactory federationServiceFactory,
                            INewControlService newControlService, IMvxMessenger mvxMessenger)
        {
            this.boComFactory = boComFactory;

            this.settings = settings;
            this.dbService = dbService;
            this.clearService = clearService;
            this.defResService = defResService;
            this.globalSyncService = globalSyncService;

            this.languageServices = languageServices;
            this.userServices = userServices;
            this.translationService = translationService;

            this.logsService = logsService;

            // The logger is named after the runtime type, so a derived class logs under its own
            // name.
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);

            //services

            this.currentConfigService = currentConfigService;
            this.latestVersionService = latestVersionService;
            this.compatibilityService = compatibilityService;
            this.messDial = messDial;
            this.federationServiceFactory = federationServiceFactory;
            this.newControlService = newControlService;
            this.mvxMessenger = mvxMessenger;
        }
        #endregion Constructor

        #region Propertys
        /// <summary>
        /// Null until LoadAsync, UpdateConfigsFromUserConnection or ApplyNewConfig assigns it.
        /// ChooseConfigAsync and DisconnectUserAsync read it without a null check, so one of those
        /// must run first.
        /// </summary>
        private List<Config> confList;

        public IEnumerable<Config> ConfList => confList;

        /// <summary>
        /// Every read goes through currentConfigService. That is why each method that changes
        /// Choosed flags calls that service's LoadAsync before it reads CurrentConfig again.
        /// </summary>
        public Config CurrentConfig => currentConfigService.CurrentConfig;

        /// <summary>
        /// Filled by BackUpPreviousVersionInfo just before a new version is stored, and consumed
        /// and cleared by RestorePreviousVersionInfo.
        /// </summary>
        public BackOfficeVersion PreviousVersion { get; set; }

        /// <summary>
        /// Builds a new error object on each read. CompatibilityIsOK logs it and throws it when the
        /// app cannot work with the back office at all.
        /// </summary>
        private IGmError ErrCompatibilityBackOffice
        {
            get
            {
                return new GmSimpleError
                {
                    Message = translationService.GetLabel(Label.CompatibilityBOMobileApp),
                    ErrorType = GmErrorType.Internal,
                    ErrorSubtype = GmErrorSubtype.CompatibilityBOMobileApp,
                };
            }
        }

        /// <summary>
        /// ShowMessage is false because, when a message is wanted, CompatibilityIsOK has already
        /// shown its own dialog before callers throw this error.
        /// </summary>
        private IGmError ErrCompatibilityVersion
        {
            get
            {
                return new GmSimpleError
                {
                    Message = translationService.GetLabel(Label.CheckApkVersion),
                    ErrorType = GmErrorType.Internal,
                    ErrorSubtype = GmErrorSubtype.CheckApkVersion,
                    ShowMessage = false
                };
            }
        }

        #endregion Propertys

        /// <summary>
        /// True only when a config is chosen and its product is MX or OM; MM or no config gives
        /// false.
        /// </summary>
        public bool AuthenticateByLogOn()
        {
            return CurrentConfig != null && (CurrentConfig.ProductName == Product.MX ||
                                            CurrentConfig.ProductName == Product.OM);
        }

        /// <summary>
        /// Needs a chosen config and an active federation service, otherwise it throws a logical
        /// error. It finds the first reachable federated URL, asks the back office for configs by
        /// that index, and replaces the stored configs. It then copies user data from the new
        /// current config into settings and finishes with the MX post-connection step whatever the
        /// product.
        /// </summary>
        public async Task AuthenticateFederatedUser(CancellationToken cancellationToken)
        {
            if (CurrentConfig == null)
            {
                throw new GMException(new GmSimpleError
                {
                    ErrorType = GmErrorType.Logical,
                    Message = "CurrentConfig is null in AuthenticateFederatedUser"
                });
            }

            IFederationService federationService = federationServiceFactory.Current;
            if (federationService == null)
            {
                throw new GMException(new GmSimpleError
                {
                    ErrorType = GmErrorType.Logical,
                    Message = "AuthenticateFederatedUser is not activated"
                });
            }

            FederationInfo federationInfo = await federationService.GetInfo();
            // TestAdfsReturnUrl throws when no URL answers, so the index passed on always points
            // at a URL that answered.
            int index = await TestAdfsReturnUrl(federationInfo, CurrentConfig.ProductName);

            GetConfigResult newConfig = await boComFactory.GetBOComService().GetConfigWithFederationAsync(federationInfo, index);

            // A different logon from the last one clears the previous user's data before the new
            // configs are saved.
            if (newConfig.LogOn != settings.LastUserLogOn)
                await clearService.ClearDataForUserDisconnectedAsync();

            List<Config> newList = newConfig.Configs;
            if (newList != null && newList.Any())
            {
                await UpdateConfigsFromUserConnection(newList);

                // CurrentConfig here is the config that UpdateConfigsFromUserConnection just
                // marked chosen and reloaded.
                settings.CurrentLang = CurrentConfig.DefaultLanguage;
                settings.UserId = CurrentConfig.UserId;
                settings.LastUserId = CurrentConfig.UserId;
                settings.LastUserLogOn = newConfig.LogOn;
                settings.UserConnected = true;
                settings.UserInitialized = true;
            }
            else
            {
                throw new GMException(new GmSimpleError
                {
                    Message = "The received list of configuration is empty",
                    ErrorType = GmErrorType.Technical,
                });
            }

            // Runs after UserConnected is set to true. If it fails, it sets UserConnected back to
            // false and rethrows.
            await DoMXPostConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// Dispatches on the chosen config's product and falls back to the MM flow when no config
        /// is chosen. A product other than MM, MX or OM does nothing.
        /// </summary>
        public async Task AuthenticateUser(AuthenticationContext authenticationContext, CancellationToken cancellationToken)
        {
            if (CurrentConfig != null)
            {
                if (CurrentConfig.ProductName == Product.MM)
                    await AuthenticateUserMM(authenticationContext, cancellationToken);
                else if (CurrentConfig.ProductName == Product.MX)
                    await AuthenticateUserMX(authenticationContext, cancellationToken);
                else if (CurrentConfig.ProductName == Product.OM)
                {
                    await AuthenticateUserOM(authenticationContext, cancellationToken);
                }
            }
            else
            {
                await AuthenticateUserMM(authenticationContext, cancellationToken);
            }
        }

        /// <summary>
        /// An empty name does nothing. It switches only when no config is chosen, or when the
        /// chosen one has a non-empty name that differs. For example, with "A" chosen and name "B"
        /// present in confList, A is unmarked and saved, B is marked and saved, and the service
        /// reloads. A name not in confList changes nothing.
        /// </summary>
        public async Task ChooseConfigAsync(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (CurrentConfig == null || (!string.IsNullOrEmpty(CurrentConfig.Name) && CurrentConfig.Name != name))
                {
                    Config newConfig = confList.FirstOrDefault(x => x.Name == name);
                    if (newConfig != null)
                    {
                        if (CurrentConfig != null)
                        {
                            // The old choice is unmarked and saved before the new one is marked,
                            // so the store never holds two chosen configs at once.
                            CurrentConfig.Choosed = false;
                            await dbService.SaveItemAsync(CurrentConfig);
                        }

                        newConfig.Choosed = true;

                        await dbService.SaveItemAsync(newConfig);

                        // Reloads so CurrentConfig reflects the flag just saved.
                        await currentConfigService.LoadAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Returns a reachable config, checking the chosen one first. With a single config that
        /// does not answer, it logs and throws. Otherwise it tries the others in ascending
        /// ConfigOrder, skipping the chosen one, and selects the first that answers. For example,
        /// with orders 1, 2, 3 and config 2 down, it tries 1 and then 3. When nothing answers, it
        /// logs and throws ConfigurationNotFound.
        /// </summary>
        public async Task<Config> ChooseConfigAutoAsync(bool checkCompatibility, bool isShowCompatibilityMessage)
        {
            if (confList == null || confList.Count == 0)
            {
                throw new GMException(new GmSimpleError
                {
                    Message = "The received list of configuration is empty",
                    ErrorType = GmErrorType.Technical,
                });
            }

            // Built once and used by both failure exits below.
            IGmError err = new GmSimpleError
            {
                Message = translationService.GetLabel(Label.ConfigurationNotFound),
                ErrorType = GmErrorType.Technical,
                ErrorSubtype = GmErrorSubtype.ConfigurationServerError
            };

            bool available = await TestConfig(CurrentConfig);
            if (available)
            {
                //Compat Prod <-> Mobile
                if (settings.UserConnected & checkCompatibility)
                {
                    // GetVersionInfo is awaited first so that the compatibility check after it
                    // sees this back office's version.
                    await boComFactory.GetBOComService(CurrentConfig).GetVersionInfo();
                    // CompatibilityIsOK throws when the app is incompatible. It returns false when
                    // the versions differ, which becomes the silent ErrCompatibilityVersion here.
                    if (!await CompatibilityIsOK(CurrentConfig.ProductName, isShowCompatibilityMessage))
                        throw new GMException(ErrCompatibilityVersion);
                }
                return CurrentConfig;
            }
            // A single config that does not answer leaves nothing to fall back to.
            if (confList.Count == 1)
            {
                await logsService.AddLogAsync(err);
                throw new GMException(err);
            }

            Config ret = null;

            // OrderBy is stable, so configs with the same ConfigOrder are tried in list order.
            foreach (Config config in confList.OrderBy(x => x.ConfigOrder))
            {
                if (config.Name != CurrentConfig.Name)
                {
                    available = await TestConfig(config);
                    if (available)
                    {
                        ret = config;
                        break;
                    }
                }
            }

            if (ret != null)
            {
                // Persists the new choice and reloads, so CurrentConfig below refers to ret.
                await ChooseConfigAsync(ret.Name);

                //Compat Prod <-> Mobile
                if (settings.UserConnected & checkCompatibility)
                {
                    await boComFactory.GetBOComService(CurrentConfig).GetVersionInfo();
                    // Checked against ret's product, which is the config just chosen.
                    if (!await CompatibilityIsOK(ret.ProductName, isShowCompatibilityMessage))
                        throw new GMException(ErrCompatibilityVersion);
                }
                return CurrentConfig;
            }

            await logsService.AddLogAsync(err);
            throw new GMException(err);
        }

        /// <summary>
        /// One check at a time: screens shown together (home and the menu) check at once, and one would read the
        /// back office's version while the other replaces it, find none and report the versions as different.
        /// </summary>
        public async Task<Config> ChooseConfigAutoAsync()
        {
            // The release sits in finally, so a throwing check still frees the slot for the next
            // caller.
            await oneCheckAtATime.WaitAsync();
            try
            {
                return await ChooseConfigAutoAsync(true, true);
            }
            finally
            {
                oneCheckAtATime.Release();
            }
        }

        /// <summary>
        /// Returns false with nothing changed when the user declines the confirmation. Otherwise it
        /// tries to reach a back office and log the user out there, but failures are only traced
        /// and the local disconnect goes ahead. It then returns true.
        /// </summary>
        public async Task<bool> DisconnectUserAsync()
        {
            if (await clearService.CanDeleteUserData(Label.LogoutAppConfirm))
            {
                try
                {
                    // Picks a reachable config first, without a compatibility dialog, so that the
                    // logout call below goes to a back office that answers.
                    await ChooseConfigAutoAsync(true, false);
                    await boComFactory.GetBOComService(currentConfigService.CurrentConfig).DisconnectUserAsync();
                }
                catch (GMException gmex)
                {
                    mvxLog.Trace("Can't disconnect user on backoffice " + gmex.GetDisplaybleMessage());
                }
                catch (Exception ex)
                {
                    mvxLog.Trace("Can't disconnect user on backoffice " + ex.Message);
                }
                // For MX and OM, the token is blanked on every stored config and the whole list is
                // saved, so no config keeps a session token.
                if (CurrentConfig.ProductName == Product.MX || CurrentConfig.ProductName == Product.OM)
                {
                    foreach (Config conf in confList)
                        conf.Token = string.Empty;
                    await dbService.SaveItemsAsync(confList);
                }
                await clearService.DisconnectUser();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds one of a set of fixed presets. It starts from MM, a fixed code and version, and
        /// no URLs, then each case adds URLs and may override the product, version or code. A value
        /// with no case, None included, returns the defaults with an empty URL list.
        /// </summary>
        public QRCode GetQRCodeFromConfig(ConfigWanted conf)
        {
            QRCode qrCode = new QRCode
            {
                Code = "12345",
                Urls = new List<QRCodeUrl>(),
                ProductName = Product.MM,
                BOVersion = "21.10.10.10"
            };

            switch (conf)
            {
                case ConfigWanted.Jbh_Leo:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.17/1/dev-a/mobile/user/logondma"),
                        Name = "Interne"
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.Jbh_Mmaint:
                    // These entries carry no Name, so ApplyNewConfig cannot match a config by name
                    // and falls back to the first one.
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://dev-laptop-a.example:8080/7.16W.Dma/ocelotdev/index.php?desc=wsmobilite&action=get/config"),
                    });
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://dev-laptop-a.example:8080/7.16W.Dma/ocelotdev/index.php?desc=wsmobilite&action=get/config"),
                    });
                    // Replaces the default back-office version that RefreshBackOfficeVersion will
                    // store.
                    qrCode.BOVersion = "7.16.W0.11";
                    break;

                case ConfigWanted.Jbr_Leo:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://dev-laptop-b.example/1/DEVB/mobile/user/logondma"),
                        Name = "Interne"
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.Jbr_Maint:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.35:8081/trunk/SiteBS/index.php?desc=wsmobilite&action=get/config"),
                    });
                    qrCode.ProductName = Product.MM;
                    // Replaces the default code; the classic path sends the code with the config
                    // request.
                    qrCode.Code = "<config-code>";
                    break;

                case ConfigWanted.Svd_Leo:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.6:80/1/devc/mobile/user/logondma"),
                        Name = "Interne"
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.Svd_Om:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.2:80/DMAOM/mobile/user/logondma"),
                        Name = "Poste dev C HomeOffice"
                    });
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.53:80/DMAOM/mobile/user/logondma"),
                        Name = "Poste dev C"
                    });
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.15:80/DMAOM/mobile/user/logondma"),
                        Name = "Poste dev C Wifi"
                    });
                    qrCode.ProductName = Product.OM;
                    qrCode.BOVersion = "R19";
                    break;

                case ConfigWanted.Ggd_Leo:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.40:80/1/devd/mobile/user/logondma"),
                        Name = "Interne"
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.Ggd_Om:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.32:80/DMOMWS/mobile/user/logondma"),
                        Name = "Poste de DEV D",
                    });

                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.34:80/DMOMWS/mobile/user/logondma"),
                        Name = "DEV D HomeOffice",
                    });
                    qrCode.ProductName = Product.OM;
                    qrCode.BOVersion = "R20";
                    break;

                case ConfigWanted.Pyb_Leo_Trunk:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.107/1/DEMO-DEVE-PORT/mobile/user/logondma"),
                        Name = "Domicile dev E"
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.Pyb_Leo_Oidc:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.107/1/DEMO-DEVE-OIDC/mobile/user/logondma"),
                        Name = "Domicile dev E"
                    });
                    qrCode.ProductName = Product.MX;
                    // This is the only preset with federation info, and its product is MX, so
                    // HasValidAdfsInfo can route it down the federated path if the factory accepts
                    // the info.
                    qrCode.FederationInfo = new OidcInfo
                    {
                        Authority = "https://login.microsoftonline.com/<tenant-id>/v2.0/",
                        ClientId = "<client-id>",
                        DisableEndPointValidation = true,
                        FederationType = "oidc",
                        Urls = new List<Uri> { new Uri("http://203.0.113.107/1/DEMO-DEVE-OIDC/mobile/user/logondmaoidc") },
                        Scope = "api://<client-id>/MX",
                    };

                    break;

                case ConfigWanted.Pyb_Leo_New:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.107/1/DEMO-DEVE-NEW/mobile/user/logondma"),
                        Name = "Domicile dev E"
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.Pyb_Leo_R18:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.180/R18/DEVE-R18/mobile/user/logondma"),
                        Name = "Jalsario - lan"
                    });
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.104/R18/DEVE-R18/mobile/user/logondma"),
                        Name = "Domicile dev E"
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                // No ProductName is set, so this preset keeps the default MM.
                case ConfigWanted.Pyb_Mmaint:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.107:8080/7.21W.Dma/monomag_multisite/index.php?desc=wsmobilite&action=get/config"),
                        Name = "Domicile dev E"
                    });
                    qrCode.BOVersion = "7.21.W1.0";
                    break;

                case ConfigWanted.Mbu_Mmaint:
                    // This case sets the code but no URL name, so the first received config is the
                    // one chosen.
                    qrCode.Code = "<config-code>";
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("https://backoffice-apps.example/webssl/index.php?desc=wsmobilite&action=get/config"),
                    });

                    break;

                case ConfigWanted.GmaoSite_Poo_Deploy:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.232:343/deploy/mobile/user/logondma"),
                        Name = "Interne",
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.GmaoSite_Poo_DeployDev:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.232:343/deploydev/mobile/user/logondma"),
                        Name = "Interne",
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.GmaoSite_Qaa_TestMulti:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("https://qa-trunk.example/TESTSMULTI/mobile/user/logondma"),
                        Name = "Interne",
                    });
                    qrCode.ProductName = Product.MX;

                    break;

                case ConfigWanted.OcelotDev_Dev:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("https://ocelot-dev.example/OcelotDev/index.php?desc=wsmobilite&action=get/config"),
                        Name = "Interne",
                    });
                    qrCode.BOVersion = "7.16.W0.1";
                    break;

                case ConfigWanted.OcelotDev_Po:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("https://ocelot-dev.example/OcelotPo/index.php?desc=wsmobilite&action=get/config"),
                        Name = "Interne",
                    });

                    break;

                case ConfigWanted.WomTest_Test:
                    qrCode.Urls.Add(new QRCodeUrl()
                    {
                        Url = new Uri("http://203.0.113.94:80/womtest/mobile/user/logondma"),
                        Name = "203.0.113.94",
                    });
                    qrCode.ProductName = Product.OM;
                    qrCode.BOVersion = "R20";
                    break;
            }

            return qrCode;
        }

        /// <summary>
        /// Null gives false. Valid federation info gives true whatever the URLs are. Otherwise it
        /// needs at least one URL, and every entry needs a non-blank Name and a non-null Url. For
        /// example, two entries where the second has Name "  " give false.
        /// </summary>
        public bool IsValidQRCode(QRCode qrCode)
        {
            if (qrCode == null)
                return false;
            else if (HasValidAdfsInfo(qrCode))
                return true;
            else if (qrCode.Urls == null || !qrCode.Urls.Any())
                return false;
            else
            {
                bool ret = true;
                foreach (QRCodeUrl qrCodeUrl in qrCode.Urls)
                {
                    if (string.IsNullOrWhiteSpace(qrCodeUrl.Name) || qrCodeUrl.Url == null)
                    {
                        ret = false;
                        break;
                    }
                }
                return ret;
            }
        }

        public async Task LoadAsync()
        {
            // Wraps the stored items in a new list, replacing any list held before.
            confList = new List<Config>(await dbService.GetItemsAsync<Config>());
        }

        /// <summary>
        /// Throws on null. Any active federation session is ended first so it does not carry over
        /// to the new back office. Then the federated or classic path runs. The full sync runs only
        /// after a success while a user is signed in, and its errors are swallowed, so they never
        /// change the returned value.
        /// </summary>
        public async Task<bool> UpdateConfigAsync(QRCode qrCode, CancellationToken cancellationToken)
        {
            if (qrCode == null)
                throw new ArgumentNullException(nameof(qrCode));

            IFederationService federationService = federationServiceFactory.Current;
            if (federationService != null)
                await federationService.Disconnect();

            bool isAdfs = HasValidAdfsInfo(qrCode);

            bool success;
            if (isAdfs)
                success = await UpdateConfigAdfsAsync(qrCode, cancellationToken);
            else
                success = await UpdateConfigClassicAsync(qrCode, cancellationToken);

            if (success && settings.UserConnected)
                await ExecutePostAuthSync(cancellationToken);

            return success;
        }

        /// <summary>
        /// None has no preset and returns false without any change.
        /// </summary>
        public async Task<bool> UpdateConfigAsync(ConfigWanted conf, CancellationToken cancellationToken)
        {
            if (conf != ConfigWanted.None)
            {
                // Builds the preset and sends it through the same path as a scanned code.
                QRCode qrCode = GetQRCodeFromConfig(conf);
                return await UpdateConfigAsync(qrCode, cancellationToken);
            }
            return false;
        }

        public async Task UpdateConfigsFromUserConnection(List<Config> newList)
        {
            // The order is read before the configs are replaced, so the same slot can be chosen
            // again in the new list. For example, if the current config had order 2, the new
            // config with order 2 becomes the chosen one. If no new config has that order, none is
            // marked chosen and the null check below throws.
            // With no current config, the order of the first new config is used.
            int currentConfigConfigOrder = CurrentConfig?.ConfigOrder ?? newList[0].ConfigOrder;
            // Every stored config is deleted first, so configs missing from the new list disappear
            // from the store. Callers check that newList is non-empty, which newList[0] above
            // relies on.
            await dbService.DeleteAllAsync<Config>();
            confList = newList;
            Config currentConfigGuessed = confList.Where(o => o.ConfigOrder == currentConfigConfigOrder).FirstOrDefault();
            if (currentConfigGuessed != null)
                currentConfigGuessed.Choosed = true;
            // Saved with the Choosed flag already set, so the reload that follows picks up the
            // guessed config.
            await dbService.SaveItemsAsync(confList);
            await currentConfigService.LoadAsync();

            if (CurrentConfig == null)
            {
                throw new GMException(new GmSimpleError
                {
                    Message = "CurrentConfig is null",
                    ErrorType = GmErrorType.Technical,
                });
            }
        }

        /// <summary>
        /// Sends the token through the default back-office service and returns true only when that
        /// call succeeds. Any exception is logged and turned into false.
        /// </summary>
        public async Task<bool> UpdatePushToken(string pushToken)
        {
            bool ret = false;
            try
            {
                await boComFactory.GetBOComService().UpdatePushToken(pushToken);
                await logsService.AddLogAsync("PushToken sended successfully");
                ret = true;
            }
            catch (GMException gmex)
            {
                await logsService.AddLogAsync("PushToken send fail");
                mvxLog.Trace("Can't push token on backoffice " + gmex.GetDisplaybleMessage());
            }
            catch (Exception ex)
            {
                await logsService.AddLogAsync("PushToken send failed");
                mvxLog.Trace("Can't push token on backoffice " + ex.Message);
            }

            return ret;
        }

        #region Private methods

        /// <summary>
        /// Catches every exception, cancellation included, and logs it at error level, so callers
        /// never see a sync failure.
        /// </summary>
        private async Task ExecutePostAuthSync(CancellationToken cancellationToken)
        {
            try
            {
                await globalSyncService.SyncAll(cancellationToken, true, true, true);
            }
            catch (Exception ex)
            {
                mvxLog.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Clears network-bound data before replacing confList. It marks as chosen the config whose
        /// name matches the tested URL's name, or else the first config. For example, received
        /// configs "A" and "B" with URL name "B" choose B, and URL name "C" chooses A.
        /// NetworkInitialized is set only after the list is saved and reloaded.
        /// </summary>
        private async Task ApplyNewConfig(List<Config> newList, QRCodeUrl qrCodeUrl)
        {
            await clearService.ClearDataForChangeNetworkAsync();
            confList = newList;
            Config config;
            if (qrCodeUrl != null)
                config = confList.FirstOrDefault(x => x.Name == qrCodeUrl.Name) ?? confList[0];
            else
                config = confList[0];

            // Only this config's flag is set here; the others keep the Choosed value they arrived
            // with.
            config.Choosed = true;

            await dbService.SaveItemsAsync(confList);
            await currentConfigService.LoadAsync();

            settings.NetworkInitialized = true;
        }

        /// <summary>
        /// MM identifies users by LastUserId. A different user must confirm deleting local data,
        /// and a refusal returns without contacting the back office. The old data is cleared only
        /// after ConnectUserAsync succeeds, so a failed connect leaves it in place.
        /// </summary>
        private async Task AuthenticateUserMM(AuthenticationContext authenticationContext, CancellationToken cancellationToken)
        {
            bool continu = true;

            if (authenticationContext.UserName != settings.LastUserId)
            {
                continu &= await clearService.CanDeleteUserData(Label.LoginConfirm);
            }

            if (!continu)
                return;

            List<Config> newList = await boComFactory.GetBOComService().ConnectUserAsync(authenticationContext);

            if (authenticationContext.UserName != settings.LastUserId)
                await clearService.ClearDataForUserDisconnectedAsync();

            if (newList != null && newList.Any())
            {
                await UpdateConfigsFromUserConnection(newList);
                // For MM, the user id stored is the name the user typed, not a value from the
                // config.
                settings.UserId = authenticationContext.UserName;
                settings.LastUserId = authenticationContext.UserName;
                settings.UserConnected = true;
                settings.UserInitialized = true;
            }
            else
            {
                throw new GMException(new GmSimpleError
                {
                    Message = "The received list of configuration is empty",
                    ErrorType = GmErrorType.Technical,
                });
            }

            await DoMMPostConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// Like the MM flow, but it compares against LastUserLogOn and takes the user id and
        /// language from the newly chosen config.
        /// </summary>
        private async Task AuthenticateUserMX(AuthenticationContext authenticationContext, CancellationToken cancellationToken)
        {
            bool continu = true;

            if (authenticationContext.UserName != settings.LastUserLogOn)
            {
                continu &= await clearService.CanDeleteUserData(Label.LoginConfirm);
            }

            if (!continu)
                return;

            List<Config> newList = await boComFactory.GetBOComService().ConnectUserAsync(authenticationContext);
            if (authenticationContext.UserName != settings.LastUserLogOn)
                await clearService.ClearDataForUserDisconnectedAsync();

            if (newList != null && newList.Any())
            {
                await UpdateConfigsFromUserConnection(newList);

                settings.CurrentLang = CurrentConfig.DefaultLanguage;
                settings.UserId = CurrentConfig.UserId;
                settings.LastUserId = CurrentConfig.UserId;
                settings.LastUserLogOn = authenticationContext.UserName;
                settings.UserConnected = true;
                settings.UserInitialized = true;
            }
            else
            {
                throw new GMException(new GmSimpleError
                {
                    Message = "The received list of configuration is empty",
                    ErrorType = GmErrorType.Technical,
                });
            }

            await DoMXPostConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// Compares names after upper-casing and trimming, so "  abc" and "ABC" count as the same
        /// user. A null name skips the confirmation.
        /// </summary>
        private async Task AuthenticateUserOM(AuthenticationContext authenticationContext, CancellationToken cancellationToken)
        {
            bool continu = true;

            if (authenticationContext.UserName != null && authenticationContext.UserName.ToUpper().Trim() != settings.LastUserLogOn.ToUpper().Trim())
            {
                continu &= await clearService.CanDeleteUserData(Label.LoginConfirm);
            }

            if (!continu)
                return;

            List<Config> newList = await boComFactory.GetBOComService().ConnectUserAsync(authenticationContext);
            // The null-conditional operators make two null names compare as equal, so no clearing
            // happens in that case.
            if (authenticationContext.UserName?.ToUpper().Trim() != settings.LastUserLogOn?.ToUpper().Trim())
                await clearService.ClearDataForUserDisconnectedAsync();

            if (newList != null && newList.Any())
            {
                await UpdateConfigsFromUserConnection(newList);

                settings.CurrentLang = CurrentConfig.DefaultLanguage;
                settings.UserId = CurrentConfig.UserId.ToUpper().Trim();
                settings.LastUserId = CurrentConfig.UserId.ToUpper().Trim();
                settings.LastUserLogOn = authenticationContext.UserName.ToUpper().Trim();
                settings.UserConnected = true;
                settings.UserInitialized = true;

                // OM requires a society context; any other context type fails the cast here, after
                // the settings above are already written.
                settings.LastSocietyLogOn = ((UserNamePwdSocietyAuthenticationContext)authenticationContext).Society;
            }
            else
            {
                throw new GMException(new GmSimpleError
                {
                    Message = "The received list of configuration is empty",
                    ErrorType = GmErrorType.Technical,
                });
            }

            await DoOMPostConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// Keeps the first stored version. When none is stored, PreviousVersion keeps whatever
        /// value it already had.
        /// </summary>
        private async Task BackUpPreviousVersionInfo()
        {
            var listBoObj = await dbService.GetItemsAsync<BackOfficeVersion>();
            if (listBoObj.Any())
                PreviousVersion = listBoObj.FirstOrDefault();
        }

        private async Task<bool> CompatibilityIsOK(QRCode qrCode)
        {
            // Value requires a product. The classic path defaults it to MM before calling, and the
            // federated path is only taken for MX.
            return await CompatibilityIsOK(qrCode.ProductName.Value, true);
        }

        private async Task<bool> CompatibilityIsOK(Product productName)
        {
            return await CompatibilityIsOK(productName, true);
        }

        /// <summary>
        /// An incompatible back office restores the previous stored version, logs and throws. A
        /// null result from MobileAppIsOlderThanBackOffice means nothing differs and gives true. A
        /// non-null result logs, may show the dialog and, when true, proposes an app update, then
        /// returns false.
        /// </summary>
        private async Task<bool> CompatibilityIsOK(Product productName, bool isShowCompatibilityMessage)
        {
            if (!compatibilityService.MobileAppIsCompatibleWithBackOffice(productName))
            {
                await RestorePreviousVersionInfo();

                await logsService.AddLogAsync(ErrCompatibilityBackOffice);

                throw new GMException(ErrCompatibilityBackOffice);
            }
            else
            {
                bool? needUpdate = compatibilityService.MobileAppIsOlderThanBackOffice(productName);
                if (needUpdate != null)
                {
                    await logsService.AddLogAsync(ErrCompatibilityVersion);
                    if (isShowCompatibilityMessage)
                    {
                        await ShowCompatibilityMessage();
                        if (needUpdate.Value)
                        {
                            await latestVersionService.ProposingUpdate(productName);
                        }
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks compatibility, downloads default resources, loads new controls and announces the
        /// connection. It does no language or user sync. Any failure resets UserConnected and
        /// rethrows.
        /// </summary>
        private async Task DoMMPostConnectionAsync(CancellationToken cancellationToken)
        {
            try
            {
                //Compat Prod <-> Mobile
                await boComFactory.GetBOComService(CurrentConfig).GetVersionInfo();
                if (!await CompatibilityIsOK(CurrentConfig.ProductName))
                    throw new GMException(ErrCompatibilityVersion);

                await defResService.SyncDefaultResourcesAsync(cancellationToken);
                await newControlService.LoadAsync();

                mvxMessenger.Publish(new UserConnectedMessage(this));
            }
            catch (Exception)
            {
                settings.UserConnected = false;

                throw;
            }
        }

        /// <summary>
        /// Fills the user settings from the newly chosen config after a QR code switch, storing a
        /// null logon as empty, then runs the MX post-connection step.
        /// </summary>
        private async Task DoMXPostConfig(string logon, CancellationToken cancellationToken)
        {
            settings.UserInitialized = true;
            settings.UserConnected = true;
            settings.UserId = CurrentConfig.UserId;
            settings.LastUserId = CurrentConfig.UserId;
            settings.CurrentLang = CurrentConfig.DefaultLanguage;
            settings.LastUserLogOn = logon ?? string.Empty;

            await DoMXPostConnectionAsync(cancellationToken);
        }

        private async Task DoMXPostConnectionAsync(CancellationToken cancellationToken)
        {
            try
            {
                //Compat Prod <-> Mobile
                await boComFactory.GetBOComService(CurrentConfig).GetVersionInfo();
                if (!await CompatibilityIsOK(CurrentConfig.ProductName))
                    throw new GMException(ErrCompatibilityVersion);

                // The two syncs run at the same time, and WhenAll rethrows a failure from either
                // one into the catch below.
                await Task.WhenAll(new Task[]{
                    languageServices.SyncItemsAsync(),
                    userServices.SyncItemsAsync()
                });

                await defResService.SyncDefaultResourcesAsync(cancellationToken);
                await newControlService.LoadAsync();

                mvxMessenger.Publish(new UserConnectedMessage(this));
            }
            catch (Exception ex)
            {
                mvxLog.Trace(ex.Message);
                settings.UserConnected = false;

                throw;
            }
        }

        /// <summary>
        /// Same as DoMXPostConfig, but it also stores the config's society id as the last society.
        /// </summary>
        private async Task DoOMPostConfig(string logon, CancellationToken cancellationToken)
        {
            settings.UserInitialized = true;
            settings.UserConnected = true;
            settings.UserId = CurrentConfig.UserId;
            settings.LastUserId = CurrentConfig.UserId;
            settings.CurrentLang = CurrentConfig.DefaultLanguage;
            settings.LastUserLogOn = logon ?? string.Empty;
            settings.LastSocietyLogOn = CurrentConfig.SocietyId;

            await DoOMPostConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// OM has no separate steps and reuses the MX post-connection sequence.
        /// </summary>
        private async Task DoOMPostConnectionAsync(CancellationToken cancellationToken)
        {
            await DoMXPostConnectionAsync(cancellationToken);
        }

        /// <summary>
        /// Throws on null. Federation info counts only for MX; a missing product is compared as the
        /// enum's default value. The factory then decides whether the info itself is usable.
        /// </summary>
        private bool HasValidAdfsInfo(QRCode qrCode)
        {
            if (qrCode == null)
                throw new ArgumentNullException(nameof(qrCode));

            if (qrCode.FederationInfo == null)
                return false;

            if (qrCode.ProductName.GetValueOrDefault() != Product.MX)
                return false;

            return federationServiceFactory.IsValidInfo(qrCode.FederationInfo);
        }

        /// <summary>
        /// Backs up the stored version before deleting it and saving the QR code's version. In the
        /// reverse order the backup would find nothing, and RestorePreviousVersionInfo could not
        /// undo a switch to an incompatible back office.
        /// </summary>
        private async Task RefreshBackOfficeVersion(QRCode qrCode)
        {
            BackOfficeVersion boObj = new BackOfficeVersion()
            {
                BackOfficeVersion = qrCode.BOVersion
            };
            await BackUpPreviousVersionInfo();
            await dbService.DeleteAllAsync<BackOfficeVersion>();
            await dbService.SaveItemAsync(boObj);
        }

        /// <summary>
        /// Puts the backup back only when one exists, and always clears it, so a second call does
        /// nothing.
        /// </summary>
        private async Task RestorePreviousVersionInfo()
        {
            if (PreviousVersion != null)
            {
                await dbService.DeleteAllAsync<BackOfficeVersion>();
                await dbService.SaveItemAsync(PreviousVersion);
            }

            PreviousVersion = null;
        }


        /// <summary>
        /// Resets the dialog's completion source, shows the message with an action that completes
        /// it with true, and waits for that result.
        /// </summary>
        private async Task ShowCompatibilityMessage()
        {
            messDial.SetNewTcsBool();
            messDial.Ask(translationService.GetLabel(Label.CompatibilityUpdateApp),
            string.Empty,
            string.Empty,
            translationService.GetLabel(Label.CheckApkVersion),
            () => messDial.TcsBool.TrySetResult(true),
            null);
            await messDial.GetTcsBoolResult();
        }

        /// <summary>
        /// Returns the position of the first reachable URL in federationInfo.Urls. The break skips
        /// the increment, so for three URLs where only the second answers, the result is 1. Format
        /// and null-argument errors are traced and the loop moves on; other exceptions propagate.
        /// When nothing answers, it logs and throws.
        /// </summary>
        private async Task<int> TestAdfsReturnUrl(FederationInfo federationInfo, Product product)
        {
            Uri currentUrl = null;
            int index = 0;
            foreach (Uri url in federationInfo.Urls)
            {
                try
                {
                    if (await TestConfig(product, url))
                    {
                        currentUrl = url;
                        break;
                    }
                }
                catch (FormatException formatException)
                {
                    mvxLog.Trace(string.Format(CultureInfo.CurrentCulture, "new Uri({0}) throw FormatExcpetion: {1}", url, formatException.Message));
                }
                catch (ArgumentNullException argNullException)
                {
                    mvxLog.Trace(string.Format(CultureInfo.CurrentCulture, "new Uri({0}) throw ArgumentNullException: {1}", url, argNullException.Message));
                }

                index++;
            }

            if (currentUrl == null)
            {
                IGmError err = new GmSimpleError
                {
                    Message = translationService.GetLabel(Label.ConfigurationNotFound),
                    ErrorType = GmErrorType.Technical,
                    ErrorSubtype = GmErrorSubtype.ConfigurationServerError
                };
                await logsService.AddLogAsync(err);
                throw new GMException(err);
            }
            return index;
        }

        private async Task<bool> TestConfig(Config config)
        {
            // Each overload gets a back-office service for the given config or product and asks it
            // to test the target.
            return await boComFactory.GetBOComService(config).TestCurrentConfigAsync();
        }

        private async Task<bool> TestConfig(Product productName, QRCodeUrl qrCodeUrl)
        {
            return await boComFactory.GetBOComService(productName).TestUrlAsync(qrCodeUrl);
        }

        private async Task<bool> TestConfig(Product productName, Uri url)
        {
            return await boComFactory.GetBOComService(productName).TestUrlAsync(url);
        }

        /// <summary>
        /// Stores the code's version and checks compatibility with a dialog, returning false on a
        /// version mismatch. It then fetches configs through the first reachable federated URL. A
        /// null or empty result returns false. Otherwise it may log out of the previous back
        /// office, applies the configs with the first one chosen, saves the federation info, and
        /// runs the MX or OM post-configuration step.
        /// </summary>
        private async Task<bool> UpdateConfigAdfsAsync(QRCode qrCode, CancellationToken cancellationToken)
        {
            await RefreshBackOfficeVersion(qrCode);

            if (await CompatibilityIsOK(qrCode))
            {
                int index = await TestAdfsReturnUrl(qrCode.FederationInfo, qrCode.ProductName.Value);

                GetConfigResult result = await boComFactory.GetBOComService(qrCode.ProductName.Value).GetConfigWithFederationAsync(qrCode.FederationInfo, index);
                List<Config> newList = result?.Configs;
                string logon = result?.LogOn ?? string.Empty;

                if (newList != null && newList.Count > 0)
                {
                    if (CurrentConfig != null)
                    {
                        // A logout is attempted when the current product is MM, or when no new
                        // config shares a UrlRootWS with the stored list, which at this point
                        // still holds the old configs. For example, stored root X with new roots Y
                        // and Z logs out, while any new root X keeps the session. Only GMException
                        // is caught here.
                        if (CurrentConfig.ProductName == Product.MM ||
                            !newList.Any(x => confList.Any(y => y.UrlRootWS == x.UrlRootWS)))
                        {
                            try
                            {
                                await ChooseConfigAutoAsync(false, false);
                                await boComFactory.GetBOComService().DisconnectUserAsync();
                            }
                            catch (GMException gmex)
                            {
                                mvxLog.Trace("Can't disconnect user on backoffice " + gmex.GetDisplaybleMessage());
                            }
                        }
                    }

                    await ApplyNewConfig(newList, null);

                    IFederationService federationService = federationServiceFactory.GetFederationService(qrCode.FederationInfo.FederationType);
                    if (federationService != null)
                        await federationService.SaveInfo(qrCode.FederationInfo);

                    if (qrCode.ProductName.HasValue)
                    {
                        if (qrCode.ProductName == Product.MX)
                            await DoMXPostConfig(logon, cancellationToken);
                        else if (qrCode.ProductName == Product.OM)
                            await DoOMPostConfig(logon, cancellationToken);
                    }

                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Defaults the product to MM and checks compatibility with a dialog. It uses the first QR
        /// URL that answers, in list order, and throws when none does. It then fetches configs with
        /// the code. Configs are applied with that URL, so a config with the same name is chosen.
        /// </summary>
        private async Task<bool> UpdateConfigClassicAsync(QRCode qrCode, CancellationToken cancellationToken)
        {
            await RefreshBackOfficeVersion(qrCode);

            // Set before CompatibilityIsOK because that overload reads ProductName.Value.
            qrCode.ProductName = qrCode.ProductName ?? Product.MM;

            if (await CompatibilityIsOK(qrCode))
            {
                QRCodeUrl qrCodeUrl = null;

                foreach (QRCodeUrl url in qrCode.Urls)
                {
                    if (await TestConfig(qrCode.ProductName.Value, url))
                    {
                        qrCodeUrl = url;
                        break;
                    }
                }

                if (qrCodeUrl == null)
                {
                    IGmError err = new GmSimpleError
                    {
                        Message = translationService.GetLabel(Label.ConfigurationNotFound),
                        ErrorType = GmErrorType.Technical,
                        ErrorSubtype = GmErrorSubtype.ConfigurationServerError
                    };
                    await logsService.AddLogAsync(err);
                    throw new GMException(err);
                }

                // Fetched from the URL that just answered, with the QR code's code.
                GetConfigResult result = await boComFactory.GetBOComService(qrCode.ProductName.Value).GetConfigAsync(qrCodeUrl, qrCode.Code);
                List<Config> newList = result?.Configs;
                string logon = result?.LogOn ?? string.Empty;
                if (newList != null && newList.Count > 0)
                {
                    if (CurrentConfig != null)
                    {
                        if (CurrentConfig.ProductName == Product.MM ||
                            !newList.Any(x => confList.Any(y => y.UrlRootWS == x.UrlRootWS)))
                        {
                            try
                            {
                                await ChooseConfigAutoAsync(false, false);
                                await boComFactory.GetBOComService().DisconnectUserAsync();
                            }
                            catch (GMException gmex)
                            {
                                mvxLog.Trace("Can't disconnect user on backoffice " + gmex.GetDisplaybleMessage());
                            }
                        }
                    }

                    // Passing the tested URL lets ApplyNewConfig choose the config whose name
                    // matches that URL's name.
                    await ApplyNewConfig(newList, qrCodeUrl);

                    if (qrCode.ProductName.HasValue)
                    {
                        if (qrCode.ProductName == Product.MX)
                            await DoMXPostConfig(logon, cancellationToken);
                        else if (qrCode.ProductName == Product.OM)
                            await DoOMPostConfig(logon, cancellationToken);
                    }

                    return true;
                }

                return false;
            }

            return false;
        }
        #endregion Private methods
    }
}
