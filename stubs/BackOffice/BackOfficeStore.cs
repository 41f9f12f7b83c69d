// Stand-in for the customer's back office: its data (seeded from data/*.json, kept in memory), sign-in and reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using static BackOffice.Wire;

namespace BackOffice
{
    /// <summary>
    /// The back office's data for one server instance: loaded from the data folder, changed by
    /// what the app sends, never written back to the files. Callers hold <see cref="Sync"/> while
    /// they use it.
    /// </summary>
    public sealed partial class BackOfficeStore
    {
        #region Vars
        /// <summary>
        /// Reference lists served as they are, each at "lists/{name}" (Config property
        /// "WS{name}Suffix"); Rights and the two right documents are built from rights data.
        /// </summary>
        private static readonly string[] ListNames =
        {
            "WorkPriority", "Requester", "WorkTechno", "WorkType", "Rights", "BodyRightsDocument", "SharedRightsDocument",
            "QuickAction", "ControlParam", "Body", "BodyDefaultValue", "BodyPriority", "BodyRequester", "BodyTechnology",
            "BodyWorkType", "BodyAppWorkOrderState", "Technician", "Issuer", "Recipient", "TaskResponse", "JobTaskParameter",
            "WorkRequestTitle", "OperationgStatus", "BodyOperatingStatus", "Unit", "AssetFamily", "AssetCriticality",
            "AssetState", "AssetBrand", "AssetModel", "InventoryState", "AssetFamilyCause", "AssetFamilyEffect",
            "AssetFamilyRemedy", "BodyCategory", "BodyCause", "BodyEffect", "BodyRemedy", "BodyCustomField", "Category",
            "Cause", "Effect", "Remedy", "WorkOrderState", "WorkRequestState"
        };

        /// <summary>
        /// The other web-service paths, relative to the flavour's root "{flavour}/api/"; the
        /// placeholders are those the app fills in for each suffix.
        /// </summary>
        private static readonly Dictionary<string, string> Suffixes = new Dictionary<string, string>
        {
            ["WSAuthenticationSuffix"] = "mobile/user/logondma",
            ["WSAuthenticationRenewSuffix"] = "mobile/user/renewpassword",
            ["WSDisconnectSuffix"] = "mobile/user/logout",
            ["WSUpdatePushTokenSuffix"] = "mobile/user/pushtoken",
            ["WSBackOfficeInfoTimeSuffix"] = "time",
            ["WSBackOfficeInfoSuffix"] = "version",
            ["WSUserSuffix"] = "users",
            ["WSLanguagesSuffix"] = "languages",
            ["WSTranslationSuffix"] = "translations?lang={0}",
            ["WSWorkStateSuffix"] = "lists/WorkState?lang={0}",
            ["WSAssetSuffix"] = "paged/Assets?cutoff={0}&since={1}&start={2}&count={3}",
            ["WSAssetCountSuffix"] = "paged/Assets/count?cutoff={0}&since={1}",
            ["WSAssetInterventionHistorySuffix"] = "assets/{0}/history?start={1}&count={2}",
            ["WSAssetInterventionHistoryCountSuffix"] = "assets/{0}/history/count",
            ["WSAssetInterventionInfoSuffix"] = "assets/{0}/info",
            ["WSPartSuffix"] = "paged/Parts?since={0}&start={1}&count={2}",
            ["WSPartCountSuffix"] = "paged/Parts/count?since={0}",
            ["WSStoreSuffix"] = "paged/Stores?since={0}&start={1}&count={2}",
            ["WSStoreCountSuffix"] = "paged/Stores/count?since={0}",
            ["WSStorageLocationSuffix"] = "paged/StorageLocations?since={0}&start={1}&count={2}",
            ["WSStorageLocationCountSuffix"] = "paged/StorageLocations/count?since={0}",
            ["WSWorkingRequestTypeSuffix"] = "paged/WorkingRequestTypes?since={0}&start={1}&count={2}",
            ["WSWorkingRequestTypeCountSuffix"] = "paged/WorkingRequestTypes/count?since={0}",
            ["WSWorkOrderSuffix"] = "paged/WorkOrders?lang={0}&start={1}&count={2}&cutoff={3}&since={4}&from={5}&to={6}",
            ["WSWorkOrderCountSuffix"] = "paged/WorkOrders/count?cutoff={0}&since={1}&from={2}&to={3}",
            ["WSWorkRequestSuffix"] = "paged/WorkRequests?start={0}&count={1}&cutoff={2}&since={3}",
            ["WSWorkRequestCountSuffix"] = "paged/WorkRequests/count?cutoff={0}&since={1}",
            ["WSInventorySuffix"] = "paged/Inventories?start={0}&count={1}&since={2}",
            ["WSInventoryCountSuffix"] = "paged/Inventories/count?since={0}",
            ["WSCustomFieldSuffix"] = "workrequests/{0}/customfields",
            ["WSPutWorkOrderSuffix"] = "workorders/new",
            ["WSPutWorkRequestSuffix"] = "workrequests/new",
            ["WSPutWorkRequestFileSuffix"] = "workrequests/files",
            ["WSPutMeterInputSuffix"] = "meters/inputs",
            ["WSWorkReportSuffix"] = "workreports",
            ["WSWorkReportFileSuffix"] = "workreports/files",
            ["WSWorkReportSignatureSuffix"] = "workreports/signatures",
            ["WSInventoryReportSuffix"] = "inventories/reports",
            ["WSWorkRequestToWorkOrderSuffix"] = "workrequests/toworkorder",
            ["WSAppMovementSuffix"] = "movements"
        };

        private readonly JsonObject db = new JsonObject();
        private readonly List<(string Collection, string Id, DateTimeOffset When)> deletions = new List<(string, string, DateTimeOffset)>();
        private readonly Dictionary<string, (string Name, string ContentType, byte[] Content)> files = new Dictionary<string, (string, string, byte[])>();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private int lastNumber;
        #endregion

        #region Constructors
        /// <summary>
        /// Loads every *.json file of the folder; each is an object whose properties (collections
        /// and settings) join one database.
        /// </summary>
        public BackOfficeStore(string dataFolder)
        {
            foreach (var path in Directory.GetFiles(dataFolder, "*.json").OrderBy(x => x, StringComparer.Ordinal))
            {
                var content = JsonNode.Parse(System.IO.File.ReadAllText(path)).AsObject();
                foreach (var key in content.Select(p => p.Key).ToList())
                {
                    var value = content[key];
                    content.Remove(key);
                    db[key] = value;
                }
            }

            foreach (var file in Collection("Files"))
                files[Str(file, "Id")] = (Str(file, "Name"), Str(file, "_ContentType"), Encoding.UTF8.GetBytes(Str(file, "_Text") ?? string.Empty));
            lastNumber = (int)Num(Server, "FirstNumber");
        }
        #endregion

        #region Properties
        /// <summary>
        /// The lock every caller holds while it reads or changes the data.
        /// </summary>
        public object Sync { get; } = new object();

        /// <summary>
        /// The name of the back office's configuration (Config.Name, and the name of its QR URL).
        /// </summary>
        public string ConfigName => Str(Server, "ConfigName");

        /// <summary>
        /// The language used where a call names none or one the back office doesn't have.
        /// </summary>
        public string DefaultLanguage => Str(Server, "DefaultLanguage");

        /// <summary>
        /// The settings of the OpenID Connect sign-in stand-in.
        /// </summary>
        public JsonNode OidcSettings => Get(Server, "Oidc");

        private JsonObject Server => db["Server"] as JsonObject;
        #endregion

        #region Methods
        /// <summary>
        /// The settings of a connector flavour (Product, Code, Version), or null for an unknown
        /// one.
        /// </summary>
        public JsonObject Flavour(string flavour) => Get(Get(Server, "Flavours"), flavour) as JsonObject;

        /// <summary>
        /// The back office's own language for a requested culture: the same culture, else one of
        /// the same language, else the default.
        /// </summary>
        public string Language(string requested)
        {
            var ids = Collection("Languages").Select(x => Str(x, "Id")).ToList();
            requested = requested?.Split(',')[0].Trim() ?? string.Empty;
            return ids.FirstOrDefault(x => string.Equals(x, requested, StringComparison.OrdinalIgnoreCase))
                ?? ids.FirstOrDefault(x => requested.Length >= 2 && x.StartsWith(requested.Substring(0, 2), StringComparison.OrdinalIgnoreCase))
                ?? DefaultLanguage;
        }

        /// <summary>
        /// A server message in the language, formatted with the arguments.
        /// </summary>
        public string Message(string language, string key, params object[] args)
        {
            var text = Str(Get(Get(db["Translations"], Language(language)), "Messages"), key)
                ?? Str(Get(Get(db["Translations"], DefaultLanguage), "Messages"), key) ?? key;
            return string.Format(CultureInfo.InvariantCulture, text, args);
        }

        /// <summary>
        /// The session of a token, or null when the token is unknown or signed out.
        /// </summary>
        public Session FindSession(string token)
            => token != null && sessions.TryGetValue(token, out var session) ? session : null;

        /// <summary>
        /// The user signing in with a login (any case), or null.
        /// </summary>
        public JsonObject FindUser(string login)
            => Collection("Users").OfType<JsonObject>().FirstOrDefault(x => string.Equals(Str(x, "_Login"), login?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Signs a token out; later calls with it are refused.
        /// </summary>
        public void EndSession(Session session) => sessions.Remove(session.Token);

        /// <summary>
        /// Signs every token out.
        /// </summary>
        public void EndSessions() => sessions.Clear();

        /// <summary>
        /// The items of a list, as JSON texts.
        /// </summary>
        public string[] Items(string list) => Collection(list).Select(x => x.ToJsonString()).ToArray();

        /// <summary>
        /// MM first step: the device sends "deviceId,QR code,device name" as its token; a known code
        /// gives the device a token to list users and languages with.
        /// </summary>
        public JsonObject DeviceConfig(string flavour, string auth, string language, Uri root)
        {
            var parts = (auth ?? string.Empty).Split(',');
            if (parts.Length < 2 || parts[1] != Str(Flavour(flavour), "Code"))
                return Envelope(null, Error("Authentication", "AccessDenied", Message(language, "UnknownCode")));
            return Envelope(Configs(flavour, NewSession(flavour, null, null, null), root));
        }

        /// <summary>
        /// Signs a user in (MX/OM login and password, OM company, MM user picked by a signed-in
        /// device) and answers the configs holding the user's token; refusals follow the order
        /// password, company, terms of use, password renewal.
        /// </summary>
        public JsonObject LogOn(string flavour, JsonNode body, string language, Uri root)
        {
            JsonObject user;
            string society = null;
            if (flavour == "mm")
            {
                var device = FindSession(Str(body, "Auth"));
                if (device == null || device.Flavour != flavour)
                    return Envelope(null, Error("AuthenticationDenied", "AccessDenied", Message(language, "SessionExpired")));
                user = UserById(Str(body, "UserId"));
                if (user == null || Str(user, "_Password") != Str(body, "Passwd"))
                    return Envelope(null, Error("Authentication", "WrongPassword", Message(language, "WrongLogin")));
                return Envelope(Configs(flavour, NewSession(flavour, user, null, Str(body, "PushToken")), root));
            }

            user = FindUser(Str(body, "Login"));
            if (user == null || Str(user, "_Password") != Str(body, "Password"))
                return Envelope(null, Error("Authentication", "WrongPassword", Message(language, "WrongLogin")));
            if (flavour == "om")
            {
                society = Arr(user, "_Societies").Select(x => (string)x)
                    .FirstOrDefault(x => string.Equals(x, Str(body, "Society")?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (society == null)
                    return Envelope(null, Error("Business", "UserInput", Message(language, "UnknownSociety", Str(body, "Society"))));
            }

            return SignIn(flavour, user, society, body, language, root);
        }

        /// <summary>
        /// Signs in the user a federation provider vouched for (login taken from its id_token).
        /// </summary>
        public JsonObject LogOnFederated(string flavour, string login, JsonNode body, string language, Uri root)
        {
            var user = FindUser(login);
            if (user == null)
                return Envelope(null, Error("Federation", "AccessDenied", Message(language, "FederationRefused")));
            return SignIn(flavour, user, null, body, language, root);
        }

        /// <summary>
        /// Changes a password: the old one must match and the new one needs 8 characters, letters
        /// and digits, and must differ from the old one.
        /// </summary>
        public JsonObject RenewPassword(JsonNode body, string language)
        {
            var user = FindUser(Str(body, "Login"));
            var old = Str(body, "OldPassword");
            if (user == null || Str(user, "_Password") != old)
                return Envelope(false, Error("Authentication", "WrongPassword", Message(language, "WrongPassword")));
            var next = Str(body, "NewPassword") ?? string.Empty;
            if (next.Length < 8 || !next.Any(char.IsLetter) || !next.Any(char.IsDigit) || next == old)
                return Envelope(false, Error("Authentication", "PasswordNotStrongEnough", Message(language, "WeakPassword")));
            user["_Password"] = next;
            user["_MustChangePassword"] = false;
            return Envelope(true);
        }

        /// <summary>
        /// Keeps the push token the device sent for its user.
        /// </summary>
        public void SetPushToken(Session session, string pushToken)
        {
            if (session.User != null)
                session.User["_PushToken"] = pushToken;
        }

        /// <summary>
        /// The users a device may pick from (their sign-in data left out).
        /// </summary>
        public JsonNode Users(string language) => Localize(Collection("Users"), language);

        /// <summary>
        /// The languages the back office has translations for.
        /// </summary>
        public JsonNode Languages() => Localize(Collection("Languages"), DefaultLanguage);

        /// <summary>
        /// The app's labels in a language: one {Id: label name, Value} per translated label.
        /// </summary>
        public JsonArray Translations(string language)
        {
            var labels = Get(Get(db["Translations"], Language(language)), "Labels") as JsonObject ?? new JsonObject();
            return new JsonArray(labels.Select(p => (JsonNode)new JsonObject { ["Id"] = p.Key, ["Value"] = p.Value?.DeepClone() }).ToArray());
        }

        /// <summary>
        /// A reference list in a language, or null for a name the back office doesn't serve.
        /// Rights grant the listed controls, and the listed documents on every body and shared, at
        /// the document's own level where one is given (DocumentLevels), else at DocumentRight.
        /// </summary>
        public JsonArray List(string name, string language)
        {
            var rights = db["Rights"];
            string Level(JsonNode document) => Str(Get(rights, "DocumentLevels"), (string)document) ?? Str(rights, "DocumentRight");
            switch (name)
            {
                case "Rights":
                    return new JsonArray(Arr(rights, "Controls").Select(x => (JsonNode)new JsonObject { ["Id"] = (string)x, ["Visible"] = true, ["ReadOnly"] = false }).ToArray());
                case "SharedRightsDocument":
                    return new JsonArray(Arr(rights, "Documents").Select(x => (JsonNode)new JsonObject { ["DocumentName"] = (string)x, ["Value"] = Level(x) }).ToArray());
                case "BodyRightsDocument":
                    return new JsonArray(Arr(db["Lists"], "Body").SelectMany(b => Arr(rights, "Documents")
                        .Select(x => (JsonNode)new JsonObject { ["BodyId"] = Str(b, "Id"), ["DocumentName"] = (string)x, ["Value"] = Level(x) })).ToArray());
            }

            var list = Get(db["Lists"], name);
            if (list == null && !ListNames.Contains(name))
                return null;
            return (JsonArray)Localize(list ?? new JsonArray(), Language(language));
        }

        /// <summary>
        /// The number of items a paginated list holds for the session, or null for an unknown
        /// list; given the last sync's date, those changed and those deleted since then (the app
        /// asks no page for none).
        /// </summary>
        public int? Count(string name, Session session, DateTimeOffset? since, DateTimeOffset? from, DateTimeOffset? to)
        {
            since = SyncedSince(name, session, since);
            return Items(name, session, from, to)?.Count(x => ChangedSince(x, since)) + Deleted(name, since).Count;
        }

        /// <summary>
        /// One page of a paginated list (ResultGetItem: BackOfficeItems, those changed since the
        /// last sync when its date is given, and DeletedItems: the ids removed since then), or
        /// null for an unknown list.
        /// </summary>
        public JsonObject Page(string name, Session session, int start, int count, DateTimeOffset? since, DateTimeOffset? from, DateTimeOffset? to, string language)
        {
            since = SyncedSince(name, session, since);
            var items = Items(name, session, from, to)?.Where(x => ChangedSince(x, since)).ToList();
            if (items == null)
                return null;
            var page = items.Skip(Math.Max(start, 0)).Take(Math.Max(count, 0)).ToList();
            return new JsonObject
            {
                ["BackOfficeItems"] = new JsonArray(page.Select(x => WithJobTaskLines(Localize(x, Language(language)))).ToArray()),
                ["DeletedItems"] = new JsonArray(Deleted(name, since).Select(x => (JsonNode)x).ToArray())
            };
        }

        /// <summary>
        /// The ids deleted from a list since the last sync (none for a complete sync).
        /// </summary>
        private List<string> Deleted(string name, DateTimeOffset? since)
            => since == null ? new List<string>() : deletions.Where(d => d.Collection == name && d.When >= since).Select(d => d.Id).Distinct().ToList();

        /// <summary>
        /// A work order's jobs carry their task lines (kept here as the job's Tasks) in the job's JobTasks, from which
        /// the app makes its own task rows.
        /// </summary>
        private static JsonNode WithJobTaskLines(JsonNode item)
        {
            foreach (var job in Arr(item, "JobTasks").OfType<JsonObject>())
            {
                job["JobTasks"] = Arr(job, "Tasks").DeepClone();
                job.Remove("Tasks");
            }
            return item;
        }

        /// <summary>
        /// The closed work orders of an asset, latest first.
        /// </summary>
        public List<JsonObject> History(string assetId)
            => Collection("History").OfType<JsonObject>().Where(x => Str(x, "_AssetId") == assetId)
                .OrderByDescending(x => Date(x, "EndDate")).ToList();

        /// <summary>
        /// What the asset screen shows online: the asset's state, its last closed and its next
        /// open work order; null when the asset is unknown.
        /// </summary>
        public JsonObject AssetInfo(string assetId, Session session, string language)
        {
            var asset = Find("Assets", assetId);
            if (asset == null)
                return null;
            var last = Localize(History(assetId).FirstOrDefault(), Language(language));
            var next = Localize(Items("WorkOrders", session, null, null).Where(x => Str(x, "AssetId") == assetId || Str(x, "RefAsset") == Str(asset, "Code"))
                .OrderBy(x => Date(x, "DueStartDate") ?? DateTimeOffset.MaxValue).FirstOrDefault(), Language(language));
            return new JsonObject
            {
                ["AssetStateId"] = Str(asset, "StateId"),
                ["LastWorkOrderCode"] = Str(last, "Code"),
                ["LastWorkOrderName"] = Str(last, "Title"),
                ["LastWorkOrderEndDate"] = Str(last, "EndDate"),
                ["LastWorkOrderTechnicianId"] = Str(last, "LastTechnicianId"),
                ["LastWorkOrderWorkStateId"] = Str(last, "StateId"),
                ["LastWorkOrderWorkTypeId"] = Str(last, "TypeId"),
                ["NextWorkOrderCode"] = Str(next, "Code"),
                ["NextWorkOrderName"] = Str(next, "Title"),
                ["NextWorkOrderDate"] = Str(next, "DueStartDate"),
                ["NextWorkOrderWorkStateId"] = Str(next, "RefState"),
                ["NextWorkOrderWorkTypeId"] = Str(next, "RefType")
            };
        }

        /// <summary>
        /// A stored file (seeded or sent by the app), or null.
        /// </summary>
        public (string Name, string ContentType, byte[] Content)? File(string id)
            => id != null && files.TryGetValue(id, out var file) ? file : null;

        /// <summary>
        /// The back office's version record (BackOfficeInfoMobile) for a flavour.
        /// </summary>
        public JsonObject Version(string flavour)
            => new JsonObject
            {
                ["BackOfficeVersion"] = Str(Flavour(flavour), "Version"),
                ["BackOfficeDatabaseType"] = "InMemory",
                ["BackOfficeDatabaseName"] = ConfigName,
                ["BackOfficeDatabaseVersion"] = "1"
            };

        /// <summary>
        /// Sets the version a flavour reports (the compatibility check of the app reads it).
        /// </summary>
        public void SetVersion(string flavour, string version) => Flavour(flavour)["Version"] = version;
        #endregion

        #region Private Methods
        private JsonArray Collection(string name)
        {
            if (db[name] is not JsonArray array)
                db[name] = array = new JsonArray();
            return array;
        }

        /// <summary>
        /// The Config row of a session: the server address, the token, the user and the suffix
        /// of every web service.
        /// </summary>
        private JsonObject Config(string flavour, Session session, Uri root)
        {
            var config = new JsonObject
            {
                ["Name"] = ConfigName,
                ["ConfigOrder"] = 1,
                ["ProductName"] = Str(Flavour(flavour), "Product"),
                ["ServerProtocol"] = root.Scheme,
                ["ServerHost"] = root.Host,
                ["ServerPort"] = root.Port,
                ["PrefixWS"] = flavour + "/api",
                ["Token"] = session.Token,
                ["UserId"] = Str(session.User, "Id") ?? string.Empty,
                ["DefaultLanguage"] = Str(session.User, "_Language") ?? DefaultLanguage,
                ["SocietyId"] = session.Society ?? string.Empty
            };
            foreach (var suffix in Suffixes)
                config[suffix.Key] = suffix.Value;
            foreach (var name in ListNames)
                config["WS" + name + "Suffix"] = "lists/" + name;
            return config;
        }

        /// <summary>
        /// The Config rows of a session: the server the app reached, then each other server the
        /// back office names (the same back office under another host name).
        /// </summary>
        private JsonArray Configs(string flavour, Session session, Uri root)
        {
            var configs = new JsonArray(Config(flavour, session, root));
            foreach (var other in Arr(Server, "OtherServers"))
            {
                var config = Config(flavour, session, new UriBuilder(root) { Host = Str(other, "Host") }.Uri);
                config["Name"] = Str(other, "Name");
                config["ConfigOrder"] = configs.Count + 1;
                configs.Add(config);
            }
            return configs;
        }

        private JsonObject Find(string collection, string id)
            => id == null ? null : Collection(collection).OfType<JsonObject>().FirstOrDefault(x => Str(x, "Id") == id);

        /// <summary>
        /// The items of a paginated list the session may see: a user's open work orders are those
        /// he is on (a supervisor sees all), due within the filter bounds when given.
        /// </summary>
        private List<JsonObject> Items(string name, Session session, DateTimeOffset? from, DateTimeOffset? to)
        {
            if (!new[] { "Assets", "Parts", "Stores", "StorageLocations", "WorkingRequestTypes", "WorkOrders", "WorkRequests", "Inventories" }.Contains(name))
                return null;
            var items = Collection(name).OfType<JsonObject>();
            if (name == "WorkOrders")
            {
                var userId = Str(session.User, "Id");
                items = items.Where(x => !Bool(x, "_Closed")
                    && (Bool(session.User, "IsSupervisor") || Arr(x, "UsersInLines").Any(u => Str(u, "RefUser") == userId))
                    && (from == null || Date(x, "DueStartDate") >= from) && (to == null || Date(x, "DueStartDate") <= to));
            }

            return items.ToList();
        }

        /// <summary>
        /// A new session; a push token sent with the sign-in is kept as the push-token call keeps it.
        /// </summary>
        private Session NewSession(string flavour, JsonObject user, string society, string pushToken)
        {
            var session = new Session { Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), Flavour = flavour, User = user, Society = society };
            sessions[session.Token] = session;
            if (!string.IsNullOrEmpty(pushToken))
                SetPushToken(session, pushToken);
            return session;
        }

        private string NextNumber() => (++lastNumber).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Ends a sign-in: terms of use first (accepted once for good when the app says so), then
        /// a password the back office wants renewed (the message is the renewal path).
        /// </summary>
        private JsonObject SignIn(string flavour, JsonObject user, string society, JsonNode body, string language, Uri root)
        {
            if (!Bool(user, "_RgpdValidated"))
            {
                if (!Bool(body, "RgpdValidated"))
                    return Envelope(null, Error("Auth", flavour == "om" ? "PleasePutOkOnRgpdMessage" : "EulaNotValidated", Message(language, "Terms")));
                user["_RgpdValidated"] = true;
            }

            if (Bool(user, "_MustChangePassword"))
                return Envelope(null, Error("Auth", "PasswordMustChange", Suffixes["WSAuthenticationRenewSuffix"]));
            return Envelope(Configs(flavour, NewSession(flavour, user, society, Str(body, "PushToken")), root));
        }

        private JsonObject UserById(string id) => Find("Users", id);
        #endregion
    }
}
