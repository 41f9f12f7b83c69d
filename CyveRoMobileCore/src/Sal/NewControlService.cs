/*
 * Loads bodies, rights, field rights and control parameters from the local database once and
 * answers per-control questions about visibility, enabled state and required status. LoadAsync
 * must finish before any query, because every query reads dictionaries that stay null until
 * LoadFromDb assigns them. Each ControlInfo query combines an optional field-level RightItem with
 * an optional document right taken from one of three maps: per body, shared, or the merged general
 * map. ComputeGeneralRights and ComputeBodyIdForCreation run after loading and derive the general
 * map and the two creation body ids from the loaded data.
 */
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Logging;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class NewControlService : INewControlService
    {
        private readonly IDBService dBService;
        private readonly IMvxLog mvxLog;
        /// <summary>
        /// Bodies keyed by Body.Id; a body id found only in bodyRightDocuments is skipped wherever
        /// a Body object is needed.
        /// </summary>
        private IDictionary<string, Body> bodies;
        /// <summary>
        /// Body id, then document code, to that body's right document; built by grouping in
        /// LoadFromDb, where a later record for the same body and code replaces the earlier one.
        /// </summary>
        private IDictionary<string, IDictionary<RightDocumentCode, BodyRightDocument>> bodyRightDocuments;
        /// <summary>
        /// Keyed by ControlIdentifier, so each control has at most one field right; a duplicate
        /// identifier in the database makes LoadFromDb throw.
        /// </summary>
        private IDictionary<ControlIdentifier, RightItem> fieldRights;
        /// <summary>
        /// For each document code, holds the document right with the highest RightCode found among
        /// shared and body documents; filled only by ComputeGeneralRights.
        /// </summary>
        private IDictionary<RightDocumentCode, RightDocumentMobile> generalRightDocuments;
        /// <summary>
        /// Keyed by the ControlParam.Id string, which IsRequired matches against
        /// ControlIdentifier.ToString().
        /// </summary>
        private IDictionary<string, ControlParam> requiredValues;
        private IDictionary<RightDocumentCode, SharedRightDocument> sharedRightDocuments;

        public NewControlService(IDBService dBService, IMvxLogProvider mvxLogProvider)
        {
            this.dBService = dBService;
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        }

        /// <summary>
        /// Empty string until LoadAsync runs and also when no body has create rights on work
        /// orders.
        /// </summary>
        public string WorkOrderCreationBodyId { get; private set; }

        public string WorkRequestCreationBodyId { get; private set; }

        /// <summary>
        /// Only body ids that have at least one body right document are visited, so a body with no
        /// documents is never returned, even for RightDocumentTypes.None. Results follow the
        /// dictionary's enumeration order.
        /// </summary>
        public IList<Body> GetBodiesFor(RightDocumentCode rightDocumentCode, RightDocumentTypes rightDocumentTypes)
        {
            var bodies = new List<Body>();

            foreach (string bodyId in bodyRightDocuments.Keys)
            {
                // The second check drops right documents whose body id has no matching Body
                // record.
                if (IsBodyRightDocumentEqualOrMore(rightDocumentCode, bodyId, rightDocumentTypes) && this.bodies.ContainsKey(bodyId))
                    bodies.Add(this.bodies[bodyId]);
            }

            return bodies;
        }

        public ControlInfo GetControlInfoForBody(ControlIdentifier id, string body)
        {
            RightDocumentMobile rightDocumentMobile = null;
            RightItem rightItem = null;

            // A null body would make ContainsKey throw ArgumentNullException, so it is mapped to
            // the empty key, which then simply finds no documents unless one is stored under it.
            body = body ?? string.Empty ; 

            // récupérer le document de droit associé à l'identifiant de controle
            RightDocumentCode rightDocumentCode = id.GetDocumentCode();
            // NotConfigurable controls never take a document right, so only their field right or
            // the default applies.
            if (!rightDocumentCode.Equals(RightDocumentCode.NotConfigurable))
            {
                if (bodyRightDocuments.ContainsKey(body) && bodyRightDocuments[body].ContainsKey(rightDocumentCode))
                {
                    rightDocumentMobile = bodyRightDocuments[body][rightDocumentCode];
                }
            }

            // récupérer le droit du champ
            if (fieldRights.ContainsKey(id))
                rightItem = fieldRights[id];


            // Priority of the four cases: both rights are combined; otherwise the field right
            // alone, then the document right alone, and finally the default. For example, a
            // control with no field right whose body has a ViewForm right goes through the
            // document-only conversion.
            ControlInfo controlInfo = null;
            // combinaison pour définir le control info
            if (rightItem != null && rightDocumentMobile != null)
                controlInfo = ApplyRightDocumentOnFieldDocument(rightDocumentMobile, rightItem);
            else if (rightItem != null)
                controlInfo = ConvertRightItemOnFieldDocument(rightItem);
            else if (rightDocumentMobile != null)
                controlInfo = ConvertyRightDocumentOnFieldDocument(id, rightDocumentMobile);
            else
                controlInfo = GetDefaultControlInfo(id); // 2021/08/22 fieldrights is empty -> workaround to show all other elements

            return controlInfo;
        }

        /// <summary>
        /// Routes to the shared map or to the given body's map; the body argument is ignored when
        /// shared is true.
        /// </summary>
        public ControlInfo GetControlInfoForBodyOrShared(ControlIdentifier id, string body, bool shared)
        {
            if (shared)
                return GetControlInfoForShared(id);
            else
                return GetControlInfoForBody(id, body);
        }

        /// <summary>
        /// Same combination as GetControlInfoForBody, but the document right comes from the shared
        /// map and no body is involved.
        /// </summary>
        public ControlInfo GetControlInfoForShared(ControlIdentifier id)
        {
            RightDocumentMobile rightDocumentMobile = null;
            RightItem rightItem = null;
            
            // récupérer le document de droit associé à l'identifiant de controle
            RightDocumentCode rightDocumentCode = id.GetDocumentCode();
            if (!rightDocumentCode.Equals(RightDocumentCode.NotConfigurable))
            {
                if (sharedRightDocuments.ContainsKey(rightDocumentCode))
                {
                    rightDocumentMobile = sharedRightDocuments[rightDocumentCode];
                }
            }

            // récupérer le droit du champ
            if (fieldRights.ContainsKey(id))
                rightItem = fieldRights[id];

            // combinaison pour définir le control info
            if (rightItem != null && rightDocumentMobile != null)
                return ApplyRightDocumentOnFieldDocument(rightDocumentMobile, rightItem);
            else if (rightItem != null)
                return ConvertRightItemOnFieldDocument(rightItem);
            else if (rightDocumentMobile != null)
                return ConvertyRightDocumentOnFieldDocument(id, rightDocumentMobile);

            return GetDefaultControlInfo(id);
        }

        /// <summary>
        /// Same combination again, using the general map, so the document right is the highest one
        /// found across shared and all body documents for that code.
        /// </summary>
        public ControlInfo GetControlInfoGeneral(ControlIdentifier id)
        {
            RightDocumentMobile rightDocumentMobile = null;
            RightItem rightItem = null;

            // récupérer le document de droit associé à l'identifiant de controle
            RightDocumentCode rightDocumentCode = id.GetDocumentCode();
            if (!rightDocumentCode.Equals(RightDocumentCode.NotConfigurable))
            {
                if (generalRightDocuments.ContainsKey(rightDocumentCode))
                    rightDocumentMobile = generalRightDocuments[rightDocumentCode];
            }

            // récupérer le droit du champ
            if (fieldRights.ContainsKey(id))
                rightItem = fieldRights[id];

            // combinaison pour définir le control info
            if (rightItem != null && rightDocumentMobile != null)
                return ApplyRightDocumentOnFieldDocument(rightDocumentMobile, rightItem);
            else if (rightItem != null)
                return ConvertRightItemOnFieldDocument(rightItem);
            else if (rightDocumentMobile != null)
                return ConvertyRightDocumentOnFieldDocument(id, rightDocumentMobile);

            return GetDefaultControlInfo(id);
        }

        /// <summary>
        /// Compares through the enum ordering of RightDocumentTypes. A request for None always
        /// returns true, even when the body or the document is missing.
        /// </summary>
        public bool IsBodyRightDocumentEqualOrMore(RightDocumentCode rightDocumentCode, string bodyId, RightDocumentTypes rightDocumentTypes)
        {
            bool result = bodyRightDocuments.ContainsKey(bodyId)
                        && bodyRightDocuments[bodyId].ContainsKey(rightDocumentCode)
                        && bodyRightDocuments[bodyId][rightDocumentCode].RightCode >= rightDocumentTypes;

            // Only a failed check can reach this line, so None lifts any failure, including an
            // unknown body id.
            if (!result && rightDocumentTypes == RightDocumentTypes.None)
                return true;

            return result;
        }

        public bool IsRequired(ControlIdentifier controlIdentifier)
        {
            // None is answered directly, without looking up its string name.
            if (controlIdentifier == ControlIdentifier.None)
                return false;

            // The enum name is the lookup key, so a ControlParam only matches when its Id is
            // spelled exactly like the enum member.
            string identifier = controlIdentifier.ToString();

            if (!requiredValues.ContainsKey(identifier))
                return false;

            return requiredValues[identifier].IsRequired;
        }

        /// <summary>
        /// Shared counterpart of IsBodyRightDocumentEqualOrMore; a missing code fails unless the
        /// request is None.
        /// </summary>
        public bool IsSharedRightDocumentEqualOrMore(RightDocumentCode rightDocumentCode, RightDocumentTypes rightDocumentType)
        {
            bool result = sharedRightDocuments.ContainsKey(rightDocumentCode) && sharedRightDocuments[rightDocumentCode].RightCode >= rightDocumentType;

            if (!result && rightDocumentType == RightDocumentTypes.None)
                return true;

            return result;
        }

        public async Task LoadAsync()
        {
            // The order matters: both compute steps read the dictionaries filled by LoadFromDb,
            // and calling them first would throw.
            await LoadFromDb();
            ComputeGeneralRights();
            ComputeBodyIdForCreation();
        }

        /// <summary>
        /// The result is visible only when the field is visible and the document allows at least
        /// ViewForm. It is enabled only when it is visible, the field is not read-only and
        /// IsEnabledByRightDocument agrees.
        /// </summary>
        private ControlInfo ApplyRightDocumentOnFieldDocument(RightDocumentMobile rightDocumentMobile, RightItem rightItem)
        {
            var controlInfo = new ControlInfo
            {
                Id = rightItem.ControlIdentifier,
                Visible = rightItem.Visible && rightDocumentMobile.RightCode >= RightDocumentTypes.ViewForm,
            };

            controlInfo.Enabled = controlInfo.Visible && !rightItem.ReadOnly && IsEnabledByRightDocument(rightItem.ControlIdentifier, rightDocumentMobile.RightCode);

            return controlInfo;
        }

        private void ComputeBodyIdForCreation()
        {
            // Reset first so that a reload with no qualifying body leaves empty ids rather than
            // values from an earlier load.
            WorkOrderCreationBodyId = string.Empty;
            WorkRequestCreationBodyId = string.Empty;

            // If several bodies are flagged Principal, the first in the dictionary's enumeration
            // wins; if none is, null is passed on.
            Body principalBody = bodies.Values.FirstOrDefault(x => x.Principal);

            WorkOrderCreationBodyId = ComputeBodyIdForCreation(RightDocumentCode.WorkOrder, principalBody);
            WorkRequestCreationBodyId = ComputeBodyIdForCreation(RightDocumentCode.WorkRequest, principalBody);
        }

        /// <summary>
        /// Chooses the principal body when its right for the code reaches CreateDocument. Otherwise
        /// it takes the first other body, in bodyRightDocuments order, that has that right and a
        /// Body record.
        /// </summary>
        private string ComputeBodyIdForCreation(RightDocumentCode rightDocumentCode, Body principalBody)
        {
            Body body = null;
            // An empty id stands for a missing principal, so the loop below can compare ids
            // without a null check.
            string principalBodyId = principalBody?.Id ?? string.Empty;
            if (principalBody != null)
            {
                if (bodyRightDocuments.ContainsKey(principalBody.Id)
                    && bodyRightDocuments[principalBody.Id].ContainsKey(rightDocumentCode)
                    && bodyRightDocuments[principalBody.Id][rightDocumentCode].RightCode >= RightDocumentTypes.CreateDocument)
                {
                    body = principalBody;
                }
            }

            if (body == null)
            {
                foreach (var bodyId in bodyRightDocuments.Keys)
                {
                    // The principal was already tested above, so it is skipped here.
                    if (bodyId == principalBodyId)
                        continue;

                    if (bodyRightDocuments[bodyId].ContainsKey(rightDocumentCode)
                        && bodyRightDocuments[bodyId][rightDocumentCode].RightCode >= RightDocumentTypes.CreateDocument
                        && bodies.ContainsKey(bodyId))
                    {
                        body = bodies[bodyId];
                        break;
                    }
                }
            }

            // Empty string means no body may create this document type.
            return body?.Id ?? string.Empty;
        }

        /// <summary>
        /// Shared documents are merged first and body documents after them. A new entry is a fresh
        /// SharedRightDocument holding DocumentName and Value; a later document replaces that Value
        /// only if its RightCode is strictly higher.
        /// </summary>
        private void ComputeGeneralRights()
        {
            Stopwatch computeGeneralStopWatch = Stopwatch.StartNew();
            generalRightDocuments = new Dictionary<RightDocumentCode, RightDocumentMobile>();

            foreach (var doc in sharedRightDocuments.Values.ToList())
            {
                if (!generalRightDocuments.ContainsKey(doc.DocumentCode))
                    generalRightDocuments[doc.DocumentCode] = new SharedRightDocument
                    {
                        DocumentName = doc.DocumentName,
                        Value = doc.Value
                    };
                else
                {
                    // Strict comparison: on equal rights the first document seen keeps its Value.
                    if (doc.RightCode > generalRightDocuments[doc.DocumentCode].RightCode)
                        generalRightDocuments[doc.DocumentCode].Value = doc.Value;
                }
            }

            // Flattens every body's documents, so a right that any single body holds counts for
            // the general map.
            foreach (var doc in bodyRightDocuments.Values.SelectMany(x => x.Values).ToList())
            {
                if (!generalRightDocuments.ContainsKey(doc.DocumentCode))
                    generalRightDocuments[doc.DocumentCode] = new SharedRightDocument
                    {
                        DocumentName = doc.DocumentName,
                        Value = doc.Value
                    };
                else
                {
                    if (doc.RightCode > generalRightDocuments[doc.DocumentCode].RightCode)
                        generalRightDocuments[doc.DocumentCode].Value = doc.Value;
                }
            }
            mvxLog.Trace("General calculation : {0} ms", computeGeneralStopWatch.ElapsedMilliseconds);
            computeGeneralStopWatch.Reset();
        }

        /// <summary>
        /// Without a document right, only the field's own Visible and ReadOnly flags decide.
        /// </summary>
        private ControlInfo ConvertRightItemOnFieldDocument(RightItem rightItem)
        {
            var controlInfo = new ControlInfo
            {
                Id = rightItem.ControlIdentifier,
                Visible = rightItem.Visible,
            };

            controlInfo.Enabled = controlInfo.Visible && !rightItem.ReadOnly;

            return controlInfo;
        }

        /// <summary>
        /// Without a field right, visibility needs at least ViewForm, and the enabled state follows
        /// the document threshold for the control type.
        /// </summary>
        private ControlInfo ConvertyRightDocumentOnFieldDocument(ControlIdentifier controlIdentifier, RightDocumentMobile rightDocumentMobile)
        {
            var controlInfo = new ControlInfo
            {
                Id = controlIdentifier,
                Visible = rightDocumentMobile.RightCode >= RightDocumentTypes.ViewForm,
            };

            controlInfo.Enabled = controlInfo.Visible && IsEnabledByRightDocument(controlIdentifier, rightDocumentMobile.RightCode);

            return controlInfo;
        }

        /// <summary>
        /// Used when neither right exists: the control is shown, but only Search controls are
        /// enabled, so data-entry fields stay read-only.
        /// </summary>
        private ControlInfo GetDefaultControlInfo(ControlIdentifier controlIdentifier)
        {
            return new ControlInfo
            {
                Id = controlIdentifier,
                Visible = true,
                Enabled = controlIdentifier.GetControlType() == ControlType.Search
            };
        }

        /// <summary>
        /// Search controls count as enabled from ViewForm upward; all other control types need
        /// CreateDocument or more.
        /// </summary>
        private bool IsEnabledByRightDocument(ControlIdentifier controlIdentifier, RightDocumentTypes documentTypes)
        {
            return controlIdentifier.GetControlType() == ControlType.Search ? documentTypes >= RightDocumentTypes.ViewForm : documentTypes >= RightDocumentTypes.CreateDocument;
        }

        private async Task LoadFromDb()
        {
            Stopwatch loadDBStopWatch = Stopwatch.StartNew();
            // A null result from the database service is treated as an empty list, so the
            // dictionaries below are empty but never null.
            var bodiesList = await dBService.GetItemsAsync<Body>() ?? new List<Body>();
            var bodyDocRight = await dBService.GetItemsAsync<BodyRightDocument>() ?? new List<BodyRightDocument>();
            var sharedDocRight = await dBService.GetItemsAsync<SharedRightDocument>() ?? new List<SharedRightDocument>();
            var fieldRightsList = await dBService.GetItemsAsync<RightItem>() ?? new List<RightItem>();
            var controlParamList = await dBService.GetItemsAsync<ControlParam>() ?? new List<ControlParam>();
            mvxLog.Trace("From db : {0} ms", loadDBStopWatch.ElapsedMilliseconds);
            loadDBStopWatch.Reset();

            // The stopwatch is restarted after Reset so that the second trace measures only the
            // dictionary building.
            loadDBStopWatch.Start();
            // ToDictionary throws on a duplicate or null key, so any duplicate id in these tables
            // aborts LoadAsync before the compute steps run.
            requiredValues = controlParamList.ToDictionary(x => x.Id);
            fieldRights = fieldRightsList.ToDictionary(x => x.ControlIdentifier);
            bodies = bodiesList.ToDictionary(x => x.Id);
            sharedRightDocuments = sharedDocRight.ToDictionary(x => x.DocumentCode);
            // Body documents are grouped by hand rather than with ToDictionary, so duplicates here
            // overwrite instead of throwing.
            bodyRightDocuments = new Dictionary<string, IDictionary<RightDocumentCode, BodyRightDocument>>();

            foreach (var doc in bodyDocRight)
            {
                if (!bodyRightDocuments.ContainsKey(doc.BodyId))
                    bodyRightDocuments[doc.BodyId] = new Dictionary<RightDocumentCode, BodyRightDocument>();

                bodyRightDocuments[doc.BodyId][doc.DocumentCode] = doc;
            }

            mvxLog.Trace("ToDictionary : {0} ms", loadDBStopWatch.ElapsedMilliseconds);
            loadDBStopWatch.Reset();
        }
    }
}
