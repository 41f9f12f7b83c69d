/*
 * Contract for stock movements: it creates an AppMovement of a given type, validates and sends it,
 * and resolves which bodies, store, storage location, unit and decimal value apply to a part. It
 * also exposes the principal body, a default currency, work types and the single-store case, with
 * LoadAsync as its asynchronous load step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IMovementService
    {
        IList<string> BodiesIdForPartMovement { get; }
        string DefaultCurrency { get; }
        /// <summary>
        /// HasSingleStore is a flag that sits beside SingleStore, which holds a BackOfficeStore.
        /// </summary>
        bool HasSingleStore { get; }
        string PrincipalBodyId { get; }
        BackOfficeStore SingleStore { get; }
        List<WorkType> Types { get; }
        string ChooseBody(BackOfficePart part, BackOfficeStore store);
        AppMovement CreateMovement(AppMovementType appMovementType);
        IList<string> GetAuthorizedBodiesFilteredByPart(BackOfficePart part);
        IList<string> GetAuthorizedBodiesFilteredByStore(BackOfficeStore store);
        BackOfficeStorageLocation GetLocationForPartStock(BackOfficePart part, string storeId);
        Task<BackOfficeStore> GetStoreFromSelectedPart(string partId, string body);
        BackOfficeUnit GetUnitForPartStock(BackOfficePart part, string storeId);
        decimal GetVacForPartStock(BackOfficePart part, string storeId);
        Task LoadAsync();
        /// <summary>
        /// SendMovement and ValidateMovement both take the movement and report their outcome as a
        /// Task of bool.
        /// </summary>
        Task<bool> SendMovement(AppMovement movement);
        Task<bool> ValidateMovement(AppMovement movement);
        bool ValidateStore(BackOfficeStore store);
    }
}
