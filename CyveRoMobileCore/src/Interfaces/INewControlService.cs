/*
 * Contract for control settings and document rights per body: it lists the bodies holding a right,
 * returns ControlInfo for a control at body, shared or general scope, and tells whether a control
 * is required. It also exposes the body ids used for creating work orders and work requests.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
	public interface INewControlService
	{
		string WorkOrderCreationBodyId { get; }
		string WorkRequestCreationBodyId { get; }

		IList<Body> GetBodiesFor(RightDocumentCode rightDocumentCode, RightDocumentTypes rightDocumentTypes);
		ControlInfo GetControlInfoForBody(ControlIdentifier id, string body);
		ControlInfo GetControlInfoForBodyOrShared(ControlIdentifier id, string body, bool shared);
		ControlInfo GetControlInfoForShared(ControlIdentifier id);
		ControlInfo GetControlInfoGeneral(ControlIdentifier id);
		/// <summary>
		/// Both EqualOrMore checks take a RightDocumentCode and RightDocumentTypes; this one scopes
		/// the check to a body id, the next to the shared scope.
		/// </summary>
		bool IsBodyRightDocumentEqualOrMore(RightDocumentCode rightDocumentCode, string bodyId, RightDocumentTypes rightDocumentTypes);
		bool IsSharedRightDocumentEqualOrMore(RightDocumentCode rightDocumentCode, RightDocumentTypes rightDocumentTypes);
		bool IsRequired(ControlIdentifier controlIdentifier);
		Task LoadAsync();
	}
}
