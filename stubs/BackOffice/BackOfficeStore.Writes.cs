// Stand-in for the customer's back office: what it does with what the app sends (reports, requests, readings, stock, files).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using static BackOffice.Wire;

namespace BackOffice
{
    public sealed partial class BackOfficeStore
    {
        #region Methods
        /// <summary>
        /// Creates a work order made on the device (AppWorkOrder) and puts the user on it; its
        /// parts are taken from stock. Answers AppWorkOrderResponseResult.
        /// </summary>
        public JsonObject AddWorkOrder(Session session, JsonNode item, string language)
        {
            var errors = new JsonArray();
            var asset = Find("Assets", Str(item, "AssetId"));
            Require(errors, language, Str(item, "Title"), "Title");
            if (!string.IsNullOrEmpty(Str(item, "AssetId")) && asset == null)
                errors.Add(PushError(Message(language, "NotFound", Str(item, "AssetId"))));
            if (errors.Count > 0)
                return Envelope(new JsonObject { ["AppWorkOrderId"] = null, ["AppWorkOrderCode"] = null, ["Errors"] = errors });

            var workOrder = NewWorkOrder(session, Str(item, "Title"), Str(item, "Comment"), asset, item);
            // Without a chosen cost centre, the order takes the default one it was sent with (its code).
            var costCenter = string.IsNullOrEmpty(Str(item, "CostCenterCode")) ? Collection("Assets").FirstOrDefault(x => Str(x, "Code") == Str(item, "DefaultCostCenter")) : null;
            workOrder["CostCenterId"] = costCenter == null ? Str(item, "CostCenterId") : Str(costCenter, "Id");
            workOrder["CostCenterCode"] = costCenter == null ? Str(item, "CostCenterCode") : Str(costCenter, "Code");
            var component = Find("Assets", Str(item, "ComponentId"));
            workOrder["ComponentId"] = Str(component, "Id");
            workOrder["ComponentCode"] = Str(component, "Code");
            workOrder["RefComponent"] = Str(component, "Code");
            workOrder["ComponentName"] = Get(component, "Designation")?.DeepClone();
            workOrder["ComponentTree"] = TreePath(component);
            workOrder["RefState"] = Str(item, "RefState") ?? Str(workOrder, "RefState");
            workOrder["DueStartDate"] = Str(item, "DueStartDate") ?? Str(item, "CreationDate") ?? Str(workOrder, "DueStartDate");
            var issuer = Arr(db["Lists"], "Issuer").FirstOrDefault(x => Str(x, "Id") == Str(item, "RefIssuer"));
            workOrder["IssuerFirstName"] = Str(issuer, "FirstName");
            workOrder["IssuerLastName"] = Str(issuer, "LastName");
            foreach (var part in Arr(item, "Parts"))
                AddPartLine(workOrder, part, Num(part, "DifferenceQuantity"));
            foreach (var technician in Arr(item, "Technicians"))
                AddTechnicianLine(workOrder, technician);
            if (Bool(item, "WOClosure"))
                Close(workOrder);
            return Envelope(new JsonObject { ["AppWorkOrderId"] = Str(workOrder, "Id"), ["AppWorkOrderCode"] = Str(workOrder, "Code"), ["Errors"] = new JsonArray() });
        }

        /// <summary>
        /// Applies work reports to their work orders (found by Id or Code): state, parts used
        /// (taken from stock), technicians' time, tasks, job-task lines, meters, closure. A state
        /// the work order doesn't allow refuses the report. Answers one
        /// AppWorkReportResponseResult per report.
        /// </summary>
        public JsonObject ApplyWorkReports(Session session, JsonArray reports, string language)
        {
            var results = new JsonArray();
            foreach (var report in reports)
            {
                var refWo = Str(report, "RefWo");
                var workOrder = Items("WorkOrders", session, null, null).FirstOrDefault(x => Str(x, "Id") == refWo || Str(x, "Code") == refWo);
                var state = Str(report, "RefState");
                var errors = new JsonArray();
                if (workOrder == null)
                    errors.Add(PushError(Message(language, "NotFound", refWo)));
                else if (!string.IsNullOrEmpty(state) && state != Str(workOrder, "RefState") && Arr(workOrder, "AuthorizedStates").Count > 0
                    && !Arr(workOrder, "AuthorizedStates").Any(x => Str(x, "RefState") == state))
                    errors.Add(PushError(Message(language, "StateNotAllowed", state, Str(workOrder, "Code"))));
                if (errors.Count > 0)
                {
                    results.Add(new JsonObject { ["RefWo"] = refWo, ["RefWr"] = null, ["Errors"] = errors });
                    continue;
                }

                ApplyWorkReport(workOrder, report);
                Touch(workOrder);
                var reportId = "RP" + NextNumber();
                Collection("WorkReports").Add(new JsonObject { ["Id"] = reportId, ["RefWo"] = Str(workOrder, "Id"), ["_Report"] = report.DeepClone() });
                if (Bool(report, "WOClosure"))
                    Close(workOrder);
                results.Add(new JsonObject { ["RefWo"] = Str(workOrder, "Id"), ["RefWr"] = reportId, ["Errors"] = new JsonArray() });
            }

            return Envelope(results);
        }

        /// <summary>
        /// Records a new work request (AppWorkRequest): it gets an id and a numeric code and is
        /// listed from then on; one without a title, or naming a body or an asset code the back
        /// office does not know, is refused. Answers AppWorkRequestResponseResult.
        /// </summary>
        public JsonObject AddWorkRequest(Session session, JsonNode item, string language)
        {
            var errors = new JsonArray();
            var asset = Find("Assets", Str(item, "AssetId"));
            Require(errors, language, Str(item, "Title"), "Title");
            if (!string.IsNullOrEmpty(Str(item, "RefBody")) && !Arr(db["Lists"], "Body").Any(x => Str(x, "Id") == Str(item, "RefBody")))
                errors.Add(PushError(Message(language, "NotFound", Str(item, "RefBody"))));
            if (asset == null && !string.IsNullOrEmpty(Str(item, "AssetCode")) && !Collection("Assets").Any(x => Str(x, "Code") == Str(item, "AssetCode")))
                errors.Add(PushError(Message(language, "NotFound", Str(item, "AssetCode"))));
            if (errors.Count > 0)
                return Envelope(new JsonObject { ["AppWorkRequestId"] = null, ["AppWorkRequestCode"] = null, ["Errors"] = errors });

            var number = NextNumber();
            var request = new JsonObject { ["Id"] = "DI" + number, ["Code"] = number };
            foreach (var name in new[] { "Title", "Description", "DueStartDate", "RefBody", "RefPriority", "RefTechnology", "RefType", "RefWReqType",
                "RefRecipient", "RefCostCenter", "RefComponent", "ComponentId", "AssetId", "CostCenterId", "Localisation", "RefAssetOperatingStatus", "RefComponentOperatingStatus", "IncidentStartDate" })
                request[name] = Str(item, name);
            request["CreationDate"] = Str(item, "CreationDate") ?? Iso(DateTimeOffset.Now);
            request["RefRequester"] = Str(item, "RefRequester") ?? Str(session.User, "RefRequester");
            request["AssetCode"] = Str(asset, "Code") ?? Str(item, "AssetCode");
            request["StateLabel"] = Get(Server, "NewRequestState")?.DeepClone();
            request["Files"] = new JsonArray();
            request["Recipients"] = new JsonArray(Arr(item, "Recipients").Select(x => (JsonNode)new JsonObject
            {
                ["Id"] = "DR" + NextNumber(),
                ["RefRecipient"] = Str(x, "RefRecipient"),
                ["RefWR"] = "DI" + number
            }).ToArray());
            Collection("WorkRequests").Add(request);
            Touch(request);
            return Envelope(new JsonObject { ["AppWorkRequestId"] = Str(request, "Id"), ["AppWorkRequestCode"] = number, ["Errors"] = new JsonArray() });
        }

        /// <summary>
        /// The custom fields to answer before a work request (given by its numeric code) becomes
        /// a work order; null for an unknown request.
        /// </summary>
        public JsonArray CustomFields(string code, string language)
        {
            var request = Collection("WorkRequests").OfType<JsonObject>().FirstOrDefault(x => decimal.TryParse(Str(x, "Code"), out var a) && decimal.TryParse(code, out var b) && a == b);
            if (request == null)
                return null;
            var fields = (JsonArray)Localize(Collection("CustomFields"), Language(language));
            foreach (var field in fields)
                field["ObjectId"] = Str(request, "Id");
            return fields;
        }

        /// <summary>
        /// Makes a work order of a work request (WorkRequestToWorkOrderRequest), once, when every
        /// required custom field has a value (MX: none asked); the request then shows the work
        /// order's code.
        /// Answers WorkRequestToWorkOrderResponseResult.
        /// </summary>
        public JsonObject ConvertWorkRequest(Session session, JsonNode item, string language)
        {
            var request = Find("WorkRequests", Str(item, "WorkRequestId"));
            var errors = new JsonArray();
            if (request == null)
                errors.Add(PushError(Message(language, "NotFound", Str(item, "WorkRequestId"))));
            else if (!string.IsNullOrEmpty(Str(request, "WorkOrderCode")))
                errors.Add(PushError(Message(language, "AlreadyConverted", Str(request, "Code"), Str(request, "WorkOrderCode"))));
            var fields = Localize(Collection("CustomFields"), Language(language)).AsArray();
            // The MX connector converts without custom fields (its app never asks them).
            foreach (var field in fields.Where(x => Bool(x, "Required") && session.Flavour != "mx"))
                Require(errors, language, Str(Arr(item, "AppCustomsFields").FirstOrDefault(x => Str(x, "Id") == Str(field, "Id")), "Value"), Str(field, "Title"));
            if (errors.Count > 0)
                return Envelope(new JsonObject { ["IsValid"] = false, ["WorkOrderCode"] = null, ["WorkOrderTitle"] = null, ["Errors"] = errors });

            var workOrder = NewWorkOrder(session, Str(request, "Title"), Str(request, "Description"), Find("Assets", Str(request, "AssetId")), request);
            workOrder["DueStartDate"] = Str(request, "DueStartDate") ?? Str(workOrder, "DueStartDate");
            workOrder["WorkRequestName"] = Str(request, "Title");
            workOrder["_CustomFields"] = Arr(item, "AppCustomsFields").DeepClone();
            request["WorkOrderCode"] = Str(workOrder, "Code");
            request["WorkOrderRefState"] = Str(workOrder, "RefState");
            request["StateLabel"] = Get(Server, "ConvertedRequestState")?.DeepClone();
            Touch(request);
            return Envelope(new JsonObject { ["IsValid"] = true, ["WorkOrderCode"] = Str(workOrder, "Code"), ["WorkOrderTitle"] = Str(workOrder, "Title"), ["Errors"] = new JsonArray() });
        }

        /// <summary>
        /// Takes meter and measure readings (AssetReadablesEnvelope), oldest first. A reading dated
        /// before the meter's last one is refused, so is a value below the last reading of an
        /// ascending meter, or a negative step of a differential one (which adds up). Answers
        /// ReadableInputResponseResult.
        /// </summary>
        public JsonObject ApplyMeterInputs(JsonNode item, string language)
        {
            var result = new JsonObject
            {
                ["SuccessfullInputsMeters"] = new JsonArray(),
                ["SuccessfullInputsMeasures"] = new JsonArray(),
                ["FailedInputMeters"] = new JsonArray(),
                ["FailedInputMeasures"] = new JsonArray()
            };
            foreach (var kind in new[] { "Meter", "Measure" })
            {
                foreach (var input in Arr(item, kind + "Inputs").OrderBy(x => Date(x, "InputDate")))
                {
                    var id = Str(input, kind + "Id");
                    var readable = Collection("Assets").SelectMany(a => Arr(a, kind + "s")).OfType<JsonObject>().FirstOrDefault(x => Str(x, "Id") == id);
                    var value = Num(input, "Value");
                    var date = Date(input, "InputDate") ?? DateTimeOffset.Now;
                    var last = Get(readable, "_LastValue") == null ? (decimal?)null : Num(readable, "_LastValue");
                    var differential = Bool(readable, "IsDiffenrential");
                    string refusal = null;
                    if (readable == null)
                        refusal = Message(language, "NotFound", id);
                    else if (Date(readable, "_LastDate") > date)
                        refusal = Message(language, "ReadingTooOld", Str(readable, "Name"));
                    else if (kind == "Meter" && (differential ? value < 0 : Bool(readable, "IsAscending") && value < last))
                        refusal = Message(language, "ReadingBelow", Str(readable, "Name"), value, last ?? 0);
                    if (refusal != null)
                    {
                        result["Failed" + "Input" + kind + "s"].AsArray().Add(PushError(refusal));
                        continue;
                    }

                    readable["_LastValue"] = differential ? (last ?? 0) + value : value;
                    readable["_LastDate"] = Iso(date);
                    var successes = result["SuccessfullInputs" + kind + "s"].AsArray();
                    if (!successes.Any(x => (string)x == id))
                        successes.Add(id);
                }
            }

            return Envelope(result);
        }

        /// <summary>
        /// Takes the counted quantities of an inventory (InventoryReport): each counted line and
        /// the stock of its part in the inventory's store take the count. Answers
        /// InventoryReportResponseResult.
        /// </summary>
        public JsonObject ApplyInventoryReport(JsonNode item, string language)
        {
            var inventory = Find("Inventories", Str(item, "RefBackOfficeInventory"));
            var errors = new JsonArray();
            if (inventory == null)
                errors.Add(PushError(Message(language, "NotFound", Str(item, "RefBackOfficeInventory"))));
            foreach (var part in Arr(item, "Parts").Where(x => Num(x, "ReadingQuantity") < 0))
                errors.Add(PushError(Message(language, "NegativeQuantity")));
            if (errors.Count > 0)
                return Envelope(new JsonObject { ["Errors"] = errors });

            foreach (var part in Arr(item, "Parts"))
            {
                var line = Arr(inventory, "Parts").OfType<JsonObject>().FirstOrDefault(x => Str(x, "Id") == Str(part, "Id"));
                if (line == null)
                    continue;
                line["ReadingQuantity"] = Num(part, "ReadingQuantity");
                line["ReadingDate"] = Str(part, "ReadingDate") ?? Iso(DateTimeOffset.Now);
                var counted = Find("Parts", Str(line, "RefPart"));
                var stock = Stock(counted, Str(inventory, "_StoreId"));
                if (stock != null)
                {
                    stock["Quantity"] = Num(part, "ReadingQuantity");
                    Touch(counted);
                }
            }

            inventory["RefState"] = Str(item, "RefState") ?? Str(inventory, "RefState");
            Touch(inventory);
            return Envelope(new JsonObject { ["Errors"] = new JsonArray() });
        }

        /// <summary>
        /// Moves stock (AppMovement; its type read from its number or name, grouped by step as
        /// the app numbers them): an input adds, an output takes what the store has (the app
        /// shows the quantity taken), an inventory movement sets the count. Answers
        /// AppMovementResponseResult with the quantity moved.
        /// </summary>
        public JsonObject ApplyMovement(JsonNode item, string language)
        {
            var part = Find("Parts", Str(item, "PartId"));
            var type = Str(item, "MovementType");
            var step = new[] { "1", "ON_STEP", "INPUT_PART_MOVEMENT", "Receipt", "InputReturnStock" }.Contains(type) ? "in"
                : new[] { "2", "OUT_STEP", "OUTPUT_PART_MOVEMENT", "Output", "Picking", "ConsumptionSchedule", "StockOutput" }.Contains(type) ? "out"
                : new[] { "3", "INV_STEP", "INVENTORY_PART_MOVEMENT" }.Contains(type) ? "count" : null;
            var quantity = Num(item, "Quantity");
            var stock = Find("Stores", Str(item, "StoreId")) == null ? null : Stock(part, Str(item, "StoreId"));
            var available = Num(stock, "Quantity");
            string refusal = null;
            if (stock == null)
                refusal = Message(language, "NotFound", Str(item, part == null ? "PartId" : "StoreId"));
            else if (quantity < 0)
                refusal = Message(language, "NegativeQuantity");
            else if (step == null)
                refusal = Message(language, "UnknownMovement", type);
            if (refusal != null)
                return Envelope(new JsonObject { ["IsValid"] = false, ["Quantity"] = 0, ["Errors"] = new JsonArray(PushError(refusal)) });

            if (step == "out")
                quantity = Math.Min(quantity, available);
            stock["Quantity"] = step == "count" ? quantity : step == "in" ? available + quantity : available - quantity;
            Touch(part);
            var movement = item.DeepClone().AsObject();
            movement["Id"] = "MV" + NextNumber();
            Collection("Movements").Add(movement);
            return Envelope(new JsonObject { ["IsValid"] = true, ["Quantity"] = quantity, ["Errors"] = new JsonArray() });
        }

        /// <summary>
        /// Keeps a file sent for a work order or its report ("RefWr": a photo, or the signature
        /// with its date) or for a work request ("RefWRequest"). Answers SendFileResult.
        /// </summary>
        public JsonObject AttachFile(string refName, string refValue, string field, string fileName, string contentType, byte[] content, string signedAt, string language)
        {
            JsonObject owner = null;
            if (refName == "RefWr")
                owner = Find("WorkOrders", refValue) ?? Find("WorkOrders", Str(Find("WorkReports", refValue), "RefWo"));
            else if (refName == "RefWRequest")
                owner = Find("WorkRequests", refValue);
            if (owner == null || content == null)
                return new JsonObject { ["Error"] = Error("File", "FileNotSent", Message(language, content == null ? "NoFile" : "NotFound", refValue)), ["FileName"] = null };

            var id = "F" + NextNumber();
            files[id] = (fileName, contentType, content);
            var list = field == "SignatureWr" ? "Signatures" : "Files";
            if (owner[list] is not JsonArray entries)
                owner[list] = entries = new JsonArray();
            entries.Add(new JsonObject { ["Id"] = id, ["Name"] = fileName, ["DownloadUrl"] = "files/" + id, ["_SignedAt"] = signedAt });
            Touch(owner);
            return new JsonObject { ["Error"] = null, ["FileName"] = id };
        }
        #endregion

        #region Private Methods
        private void AddPartLine(JsonObject workOrder, JsonNode part, decimal used)
        {
            workOrder["Parts"].AsArray().Add(new JsonObject
            {
                ["Id"] = "WP" + NextNumber(),
                ["RefWO"] = Str(workOrder, "Id"),
                ["PartId"] = Str(part, "PartId"),
                ["Code"] = Str(part, "Code"),
                ["StoreId"] = Str(part, "StoreId"),
                ["UnitId"] = Str(part, "UnitId"),
                ["DueQuantity"] = 0,
                ["RealQuantity"] = used,
                ["Achieved"] = Bool(part, "Achieved")
            });
            TakeFromStock(Str(part, "PartId"), Str(part, "StoreId"), used);
        }

        private void AddTechnicianLine(JsonObject workOrder, JsonNode technician)
        {
            workOrder["Technicians"].AsArray().Add(new JsonObject
            {
                ["Id"] = "WT" + NextNumber(),
                ["RefWO"] = Str(workOrder, "Id"),
                ["RefTechnician"] = Str(technician, "RefTechnician"),
                ["Achieved"] = Bool(technician, "Achieved"),
                ["DueInterventionTime"] = 0,
                ["RealInterventionTime"] = Num(technician, "InterventionTimeDifferenceQuantity")
            });
        }

        /// <summary>
        /// Applies one accepted work report to its work order.
        /// </summary>
        private void ApplyWorkReport(JsonObject workOrder, JsonNode report)
        {
            foreach (var name in new[] { "RefState", "RefType", "RefTechnology", "RefComponent" })
            {
                if (!string.IsNullOrEmpty(Str(report, name)))
                    workOrder[name] = Str(report, name);
            }

            workOrder["_SpentTime"] = Num(workOrder, "_SpentTime") + Num(report, "SpentTime");
            workOrder["_DowntimeTime"] = Num(workOrder, "_DowntimeTime") + Num(report, "DowntimeTime");
            foreach (var part in Arr(report, "Parts"))
            {
                var line = Line(workOrder, "Parts", Str(part, "Id"));
                if (line == null)
                    continue;
                line["RealQuantity"] = Num(line, "RealQuantity") + Num(part, "DifferenceQuantity");
                line["Achieved"] = Bool(part, "Achieved");
                TakeFromStock(Str(line, "PartId"), Str(line, "StoreId"), Num(part, "DifferenceQuantity"));
            }

            foreach (var part in Arr(report, "NewParts"))
                AddPartLine(workOrder, part, Num(part, "DifferenceQuantity"));
            foreach (var technician in Arr(report, "Technicians"))
            {
                var line = Line(workOrder, "Technicians", Str(technician, "Id"));
                if (line == null)
                    continue;
                line["RealInterventionTime"] = Num(line, "RealInterventionTime") + Num(technician, "InterventionTimeDifferenceQuantity");
                line["Achieved"] = Bool(technician, "Achieved");
            }

            foreach (var technician in Arr(report, "NewTechnicians"))
                AddTechnicianLine(workOrder, technician);
            foreach (var task in Get(report, "TasksToSend") as JsonArray ?? Arr(report, "Tasks"))
                Copy(task, Line(workOrder, "Tasks", Str(task, "Id")), "State", "Value");
            foreach (var job in Get(report, "JobTasksToSend") as JsonArray ?? Arr(report, "JobTasks"))
            {
                foreach (var task in Arr(job, "Tasks"))
                    Copy(task, Line(Line(workOrder, "JobTasks", Str(job, "Id")), "Tasks", Str(task, "Id")),
                        "ChoiceValue", "Comment", "Duration", "MeterValue", "MeasureValue", "NotFeasible", "ReadingDateTime");
            }

            foreach (var meter in Arr(report, "Meters").Where(x => Bool(x, "IsEdited")))
                Copy(meter, Line(workOrder, "Meters", Str(meter, "Id")), "Value", "LastUpdate");
        }

        /// <summary>
        /// Closes a work order: it leaves the users' lists (reported as deleted from now on) and
        /// joins its asset's intervention history.
        /// </summary>
        private void Close(JsonObject workOrder)
        {
            var now = Now;
            workOrder["_Closed"] = true;
            deletions.Add(("WorkOrders", Str(workOrder, "Id"), now));
            Collection("History").Add(new JsonObject
            {
                ["Id"] = Str(workOrder, "Id"),
                ["_AssetId"] = Str(workOrder, "AssetId"),
                ["Code"] = Str(workOrder, "Code"),
                ["Title"] = workOrder["Title"]?.DeepClone(),
                ["EndDate"] = Iso(now),
                ["StateId"] = Str(workOrder, "RefState"),
                ["TypeId"] = Str(workOrder, "RefType"),
                ["TechnologyId"] = Str(workOrder, "RefTechnology"),
                ["LastTechnicianId"] = Str(Arr(workOrder, "Technicians").LastOrDefault(), "RefTechnician")
            });
        }

        private static void Copy(JsonNode from, JsonObject to, params string[] names)
        {
            if (to == null)
                return;
            foreach (var name in names.Where(x => Get(from, x) != null))
                to[name] = Get(from, name).DeepClone();
        }

        private static JsonObject Line(JsonNode owner, string list, string id)
            => Arr(owner, list).OfType<JsonObject>().FirstOrDefault(x => Str(x, "Id") == id);

        /// <summary>
        /// A new open work order on the user, with the default state and authorized states, from
        /// a source holding the references (body, priority, technology, type).
        /// </summary>
        private JsonObject NewWorkOrder(Session session, string title, string comment, JsonObject asset, JsonNode source)
        {
            var number = NextNumber();
            var id = "WO" + number;
            var workOrder = new JsonObject
            {
                ["Id"] = id,
                ["Code"] = "OT" + number,
                ["Title"] = title,
                ["Comment"] = comment,
                ["RefState"] = Str(Server, "NewWorkOrderState"),
                ["RefBody"] = Str(source, "RefBody"),
                ["RefPriority"] = Str(source, "RefPriority"),
                ["RefTechnology"] = Str(source, "RefTechnology"),
                ["RefType"] = Str(source, "RefType"),
                ["AssetId"] = Str(asset, "Id"),
                ["RefAsset"] = Str(asset, "Code"),
                ["AssetCode"] = Str(asset, "Code"),
                ["AssetTree"] = TreePath(asset),
                ["DueStartDate"] = Iso(DateTimeOffset.Now),
                ["UsersInLines"] = new JsonArray(new JsonObject { ["Id"] = id + "-" + Str(session.User, "Id"), ["RefUser"] = Str(session.User, "Id") }),
                ["AuthorizedStates"] = new JsonArray(Arr(Server, "AuthorizedStates").Select(x => (JsonNode)new JsonObject { ["Id"] = id + "-" + (string)x, ["RefState"] = (string)x, ["RefWO"] = id }).ToArray())
            };
            foreach (var list in new[] { "Parts", "Technicians", "Files", "RelatedFiles", "Signatures", "JobTasks", "Meters", "Tasks" })
                workOrder[list] = new JsonArray();
            Collection("WorkOrders").Add(workOrder);
            Touch(workOrder);
            return workOrder;
        }

        /// <summary>
        /// The codes from the top of an asset's tree down to the asset, joined by the separator the asset tree screen
        /// splits on; null for no asset.
        /// </summary>
        private string TreePath(JsonObject asset)
            => asset == null ? null : (Find("Assets", Str(asset, "ParentId")) is JsonObject parent ? TreePath(parent) + "#*#" : string.Empty) + Str(asset, "Code");

        private static JsonObject PushError(string message) => Error("Business", "UserInput", message);

        private void Require(JsonArray errors, string language, string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
                errors.Add(PushError(Message(language, "Required", name)));
        }

        /// <summary>
        /// The stock row of a part in a store, made (empty) when the part has none there yet.
        /// </summary>
        private JsonObject Stock(JsonObject part, string storeId)
        {
            if (part == null || string.IsNullOrEmpty(storeId))
                return null;
            if (part["PartStocks"] is not JsonArray stocks)
                part["PartStocks"] = stocks = new JsonArray();
            var stock = stocks.OfType<JsonObject>().FirstOrDefault(x => Str(x, "StoreId") == storeId);
            if (stock == null)
            {
                stock = new JsonObject { ["Id"] = "PS" + NextNumber(), ["PartId"] = Str(part, "Id"), ["StoreId"] = storeId, ["UnitId"] = Str(part, "UnitId"), ["Vac"] = 0, ["StockManagement"] = true, ["Quantity"] = 0 };
                stocks.Add(stock);
            }

            return stock;
        }

        /// <summary>
        /// Parts used on a work order leave the store's stock (never below zero); a negative use
        /// gives them back.
        /// </summary>
        private void TakeFromStock(string partId, string storeId, decimal used)
        {
            var part = Find("Parts", partId);
            var stock = Stock(part, storeId);
            if (stock == null)
                return;
            stock["Quantity"] = Math.Max(0, Num(stock, "Quantity") - used);
            Touch(part);
        }
        #endregion
    }
}
