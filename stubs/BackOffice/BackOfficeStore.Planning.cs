// Stand-in for the customer's back office: what its own users do there, that the app hears of through a push message
// (a planner putting a user on a work order), and the push token it keeps for each user.
using System.Linq;
using System.Text.Json.Nodes;
using static BackOffice.Wire;

namespace BackOffice
{
    public sealed partial class BackOfficeStore
    {
        #region Methods
        /// <summary>
        /// Puts the user of a login on the work order of a code (he then gets it in his list);
        /// false when either is unknown.
        /// </summary>
        public bool AssignWorkOrder(string code, string login)
        {
            var user = FindUser(login);
            var workOrder = Collection("WorkOrders").OfType<JsonObject>().FirstOrDefault(x => Str(x, "Code") == code);
            if (user == null || workOrder == null)
                return false;
            if (Arr(workOrder, "UsersInLines").All(u => Str(u, "RefUser") != Str(user, "Id")))
            {
                workOrder["UsersInLines"].AsArray().Add(new JsonObject { ["Id"] = Str(workOrder, "Id") + "-" + Str(user, "Id"), ["RefUser"] = Str(user, "Id") });
                Touch(workOrder);
            }
            return true;
        }

        /// <summary>
        /// The push token the back office keeps for the user of a login, or null.
        /// </summary>
        public string PushToken(string login) => Str(FindUser(login), "_PushToken");
        #endregion
    }
}
