/*
 * Shows and edits the technicians attached to the current work order (WOrder) inside a child view
 * model. Each read of Technicians rebuilds the row view models, using a back-office technician
 * list loaded on first use for names and the order's body for control visibility. Adding goes
 * through a technician search screen and appends the chosen entry to WOrder.Technicians. Deleting
 * asks for confirmation before the work order service removes the entry, and time differences are
 * typed into a decimal prompt. Each of these changes calls RaiseTechniciansChanged, which
 * re-raises Technicians, requests a sync and updates the parent.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Technicians;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
  public class AppWorkOrderTechniciansViewModel : AppWorkOrderChildViewModel
  {
    private readonly IAppWorkOrderService appWorkOrderService;
    private readonly IBackOfficeParametersService backOfficeParametersService;
    private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
    private readonly IMessageDialog messDial;
    private readonly IMvxNavigationService navigationservice;
    private readonly ITechniciansService technicanService;
    private readonly ITranslationsService transService;
    private MvxAsyncCommand<NewTechnicianVM<AppWOTechnician>> deleteNewTechnicianCommand;
    /// <summary>
    /// Loaded on the first read of Technicians and kept for the life of the view model; null means
    /// not loaded yet.
    /// </summary>
    private IList<BackOfficeTechnician> backOfficeTechnicians = null;
    private IMvxAsyncCommand searchTechnicianCommand;

    public AppWorkOrderTechniciansViewModel(ICheckAuthService checkAuthService,
      ICurrentEditingDocument currentEditingDocument, IAppWorkOrderService appWorkOrderService,
      IBackOfficeParametersService backOfficeParametersService, ITranslationsService transService, IMessageDialog messDial,
      IMvxLogProvider mvxLogProvider, IMvxNavigationService navigationservice,
      ICultureAndGlobalizationService cultureAndGlobalizationService, ITechniciansService technicanService,
      INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider,
      newControlService)
    {
      this.transService = transService;
      this.appWorkOrderService = appWorkOrderService;
      this.backOfficeParametersService = backOfficeParametersService;
      this.messDial = messDial;
      this.navigationservice = navigationservice;
      this.cultureAndGlobalizationService = cultureAndGlobalizationService;
      this.technicanService = technicanService;
      // Read once at construction; when true, the search screen is told to exclude technicians
      // already on the order.
      ChooseNoDoubleNewTechnician = this.backOfficeParametersService.GetWorkOrderTechniciansParameters()
        .ChooseNoDoubleNewTechnician;
    }

    public override bool Required => false;
    public bool ChooseNoDoubleNewTechnician { get; set; }

    /// <summary>
    /// Each property change also asks the parent to update, but only after the base notification
    /// has completed.
    /// </summary>
    public override async Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
    {
      await base.RaisePropertyChanged(changedArgs);
      ParentNeedUpdate();
    }

    public string AddTechnicianLabel => transService.GetLabel(Label.LabelTechnicians).ToUpper();
    public override string ViewTitle => transService.GetLabel(Label.LabelTechnician).ToUpper();

    public IMvxAsyncCommand SelectTechnicianCommand
    {
      // Built on first access and then reused, so bindings keep receiving the same command
      // instance.
      get => searchTechnicianCommand = searchTechnicianCommand ??
                                       new MvxAsyncCommand(ChooseTechnician);
    }

    private ICommand DeleteNewTechnicianCommand
    {
      get
      {
        deleteNewTechnicianCommand = deleteNewTechnicianCommand ??
                                     new MvxAsyncCommand<NewTechnicianVM<AppWOTechnician>>(ExecuteDeleteTechnician);
        return deleteNewTechnicianCommand;
      }
    }

    /// <summary>
    /// Mirrors ViewIsEnabled, which is also what each row receives when it is built.
    /// </summary>
    public bool AddTechnicianEnabled => ViewIsEnabled;

    /// <summary>
    /// Creates new row objects on every get, so a change notification makes the view re-read the
    /// whole list.
    /// </summary>
    public List<NewTechnicianVM<AppWOTechnician>> Technicians
    {
      get
      {
        var TechnicianCommentControlInfo =
          NewControlService.GetControlInfoForBody(ControlIdentifier.TechnicianComment, WOrder.RefBody);
        var realInterventionTimeInfo =
          NewControlService.GetControlInfoForBody(ControlIdentifier.RealInterventionTime, WOrder.RefBody);
        if (backOfficeTechnicians == null) backOfficeTechnicians = technicanService.GetTechniciansLight();

        var newTechnicians = new List<NewTechnicianVM<AppWOTechnician>>();
        // A null or empty technician list returns an empty list; the guard also keeps Last() below
        // from throwing.
        if (WOrder.Technicians != null && WOrder.Technicians.Count > 0)
        {
          var tParameters = backOfficeParametersService.GetWorkOrderTechniciansParameters();
          var realInterventionTimeLabel = transService.GetLabel(Label.RealInterventionTime);
          var achievedLabel = tParameters.DisplayAchieved ? transService.GetLabel(Label.Achieved) : string.Empty;
          // Alternates for striped rows: with three technicians the rows are even, odd, even.
          var isEven = true;
          foreach (var aWoTechnician in WOrder.Technicians)
          {
            var name = string.Empty;
            var boTechnician =
              backOfficeTechnicians.FirstOrDefault(x => x.Id == aWoTechnician.RefTechnician);
            // A technician missing from the back-office list is still shown, with an empty name.
            if (boTechnician != null) name = cultureAndGlobalizationService.GetNameFromBackOfficeTechnician(boTechnician);
            // The row calls back into this view model for change notification, time difference
            // editing and the flash code action; Achieved is shown only when the back-office
            // parameter and the comment control's visibility both allow it.
            var newtech = new NewTechnicianVM<AppWOTechnician>(RaiseTechniciansChanged, aWoTechnician,
              EditDifferenceAsync, ExecuteFlashCodeAsync, ViewIsEnabled, cultureAndGlobalizationService)
            {
              IsEven = isEven,
              RealInterventionTimeLabel = realInterventionTimeLabel,
              AchievedLabel = achievedLabel,
              DisplayAchieved = tParameters.DisplayAchieved && TechnicianCommentControlInfo.Visible,
              DisplayRealInterventionTime = realInterventionTimeInfo.Visible,
              DeleteCommand = DeleteNewTechnicianCommand,
              Name = name
            };
            newTechnicians.Add(newtech);
            isEven = !isEven;
          }

          // Only the final row is flagged, so with three technicians only the third has IsLast
          // set.
          newTechnicians.Last().IsLast = true;
        }

        return newTechnicians;
      }
    }

    private async Task EditDifferenceAsync(AppResourceTechnicianMobile newTechnician)
    {
      if (newTechnician != null)
      {
        // A new decimal completion source is prepared before the prompt, so the dialog's confirm
        // and cancel callbacks complete this request.
        messDial.SetNewTcsDecimal();
        messDial.AskDecimal(string.Empty, transService.GetLabel(Label.Technician),
          transService.GetLabel(Label.Date),
          d => messDial.TcsDecimal.TrySetResult(d),
          () => messDial.TcsDecimal.TrySetCanceled());
        // Cancelling the prompt surfaces as TaskCanceledException, which is caught so that nothing
        // changes and no notification is raised.
        try
        {
          var result = await messDial.GetTcsDecimalResult();
          // Negative input is clamped to zero: -2 is stored as 0, while 1.5 is kept.
          newTechnician.InterventionTimeDifferenceQuantity = result >= 0 ? result : 0;
          RaiseTechniciansChanged();
        }
        catch (TaskCanceledException)
        {
        }
      }
    }

    private void ExecuteAddTechnician(BackOfficeTechnician technician)
    {
      // A new entry gets a fresh GUID id, a time difference of 1, Achieved set to false, and a
      // RefWO that links it to the order.
      if (WOrder.Technicians == null) WOrder.Technicians = new List<AppWOTechnician>();
      WOrder.Technicians.Add(new AppWOTechnician
      {
        Id = Guid.NewGuid().ToString(),
        RefTechnician = technician.Id,
        InterventionTimeDifferenceQuantity = 1,
        Achieved = false,
        RefWO = WOrder.Id
      });
      RaiseTechniciansChanged();
    }

    private async Task ExecuteDeleteTechnician(NewTechnicianVM<AppWOTechnician> appWOTechnicianVM)
    {
      if (appWOTechnicianVM != null)
      {
        // A new bool completion source receives true from the confirm callback and false from the
        // other.
        messDial.SetNewTcsBool();
        messDial.Ask(transService.GetLabel(Label.QuestionDelete), transService.GetLabel(Label.Technician),
          string.Empty, transService.GetLabel(Label.WOService),
          () => messDial.TcsBool.TrySetResult(true),
          () => messDial.TcsBool.TrySetResult(false));
        var delete = await messDial.GetTcsBoolResult();
        if (delete) await appWorkOrderService.DeleteTechnicianAsync(WOrder, appWOTechnicianVM.Id);
        // Runs whether or not the user confirmed, so the list refreshes in both cases.
        RaiseTechniciansChanged();
      }
    }

    private async Task ExecuteFlashCodeAsync(AppResourceTechnicianMobile technician)
    {
      messDial.SendLightMessage("Not implemented");
      await Task.CompletedTask;
    }

    private void RaiseTechniciansChanged()
    {
      // Notifies the view first, then marks the document for sync, then tells the parent.
      RaisePropertyChanged(() => Technicians);
      SetSyncWanted();
      ParentNeedUpdate();
    }

    private async Task ChooseTechnician()
    {
      await ChooseTechnicianWithList();
    }

    private async Task ChooseTechnicianWithList()
    {
      try
      {
        // Stays null when duplicates are allowed, so nothing is excluded; otherwise it holds the
        // references of technicians already on the order.
        List<string> NotIn = null;
        if (this.ChooseNoDoubleNewTechnician)
        {
          NotIn = new List<string>();
          if (WOrder.Technicians != null)
            NotIn.AddRange(WOrder.Technicians.Select(t => t.RefTechnician).ToList());
        }

        var ret = await navigationservice
          .Navigate<TechnicianSearchViewModel, ItemSearchViewModelParameters,
            ItemSearchViewModelResult<BackOfficeTechnician>>(new ItemSearchViewModelParameters
          {
            SearchText = string.Empty,
            RefBody = WOrder.RefBody,
            IsVerifyItemExist = true,
            NotIn = NotIn
          });
        // Nothing is added when navigation returns no result or no item.
        if (ret?.Item != null) ExecuteAddTechnician(ret.Item);
      }
      catch (TaskCanceledException tce)
      {
        // A cancelled search is only traced and leaves the order unchanged.
        MvxLog.Trace(tce.Message);
      }
    }
  }
}
