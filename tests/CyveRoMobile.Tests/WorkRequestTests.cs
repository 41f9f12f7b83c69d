/*
 * Exercises work requests on a simulated, signed-in device against a back office that can be
 * stopped, restarted and inspected. Each test issues screen commands through Execute and checks
 * the rendered text, toasts, the items stored by the back office or PhoneDialer.Dialed. Requests
 * built on the device are sent, queued when the network is down, deleted after a swipe and
 * confirmation, or turned into a work order after custom fields are answered. The conversion test
 * uses SignedInDevice.OnOM instead of the default constructor.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Work requests on the device against the back office: list, create and send, send pending ones, delete,
    /// view and convert into a work order.
    /// </summary>
    public class WorkRequestTests
    {
        [Fact]
        public void TheList_ShowsTheBackOfficesRequestsAndFindsThemByText()
        {
            using SignedInDevice device = new SignedInDevice();

            // The list shows the requests already held by the back office.
            string screen = device.Execute("tap homeWorkRequests");
            Assert.Contains("2002 | Workshop lighting out", screen);
            device.Execute("tap wreqsSearchText");
            screen = device.Execute("type searchWreqs leak");

            Assert.Contains("[0] 2001 | Water leak under pump 1", screen);
            Assert.DoesNotContain("Workshop lighting out", screen);
            // Closing the search restores the full list, with request 2002 back at row 0 and the
            // sync button shown.
            screen = device.Execute("tap wreqsSearchClose");
            Assert.Contains("[0] 2002 | Workshop lighting out", screen);
            Assert.Contains("wreqsSync ImageButton", screen);
        }

        [Fact]
        public void ANewRequest_WaitsForItsTitle_ThenGoesToTheBackOfficeWithItsPhotoAndRecipient()
        {
            using SignedInDevice device = new SignedInDevice();
            string photo = Path.Combine(device.Device.DataFolder, "photo.png");
            // Writes fixed image bytes to a file that the photo command then supplies to the
            // device.
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));

            device.Execute("tap homeCreateWorkRequest");
            // Sending is refused while the title is still empty.
            Assert.StartsWith("! wrSend is disabled", device.Execute("tap wrSend"));
            device.Execute("type wrInfoTitle Pump noise");
            device.Execute("pick wrDetailRequester 2");
            device.Execute("tap wrDetailPhone");
            device.Execute("photo " + photo);
            device.Execute("tap wrPhoto");
            // Choosing the second option of the photo dialog attaches a file with a .jpeg name.
            Assert.Contains(".jpeg", device.Execute("dialog pick 1"));
            device.Execute("tap wrRecipientAdd");
            Assert.Contains("[0] Leroy David", device.Execute("pick searchItems 1"));
            // The toast carries the number the back office gave the request, 5001, and its title.
            Assert.Contains("toast: Demande 5001 envoyée : Pump noise", device.Execute("tap wrSend"));

            // The stored request includes an IncidentStartDate field, checked on the single
            // back-office item with this title.
            Assert.Contains("\"IncidentStartDate\":\"", device.BackOffice.Items("WorkRequests").Single(x => x.Contains("Pump noise")));
            // Tapping the phone field after picking requester row 2 dials that requester's number.
            Assert.Contains("+33 1 00 00 00 04", PhoneDialer.Dialed);
            Assert.Contains("5001 | Pump noise | Nouvelle | - |", device.Execute("tap homeWorkRequests"));
            Assert.Contains("anthra_dl", device.Screen);
        }

        [Fact]
        public void APendingRequest_RefusedByTheBackOffice_StaysOnTheDeviceInError()
        {
            using SignedInDevice device = new SignedInDevice();
            // With the back office stopped, sending gives the no-network toast and the request is
            // kept on the device, marked with the sync-plus icon.
            device.BackOffice.Stop();
            device.Execute("tap homeCreateWorkRequest");
            device.Execute("type wrInfoTitle Door jammed");
            device.Execute("type wrInfoAsset XYZ-999");
            Assert.Contains("toast: Pas de réseau", device.Execute("tap wrSend"));
            device.BackOffice.Restart();
            Assert.Contains("[0] Door jammed | - | XYZ-999", device.Execute("tap homeWorkRequests"));
            Assert.Contains("anthra_sync_plus", device.Screen);

            // After the restart, syncing sends the pending request and the back office refuses it
            // because asset XYZ-999 is not found.
            string screen = device.Execute("tap wreqsSync");

            Assert.Contains("toast: XYZ-999 introuvable.", screen);
            // The refused request appears under the in-error filter with the shield-plus icon.
            Assert.Contains("[0] Door jammed | - | XYZ-999", device.Execute("tap wreqsInError"));
            Assert.Contains("anthra_shield_plus", device.Screen);
        }

        [Fact]
        public void ALocalRequest_SwipedAwayAndConfirmed_IsDeleted()
        {
            using SignedInDevice device = new SignedInDevice();
            device.Execute("tap homeCreateWorkRequest");
            device.Execute("type wrInfoTitle Draft one");
            device.Execute("back");
            Assert.Contains("[0] Draft one", device.Execute("tap homeWorkRequests"));

            // Swiping a local request asks for confirmation before it is deleted.
            Assert.Contains("Supprimer cette demande ?", device.Execute("swipe recyclerView 0"));
            string screen = device.Execute("dialog button positive");

            Assert.DoesNotContain("Draft one", screen);
            // After deletion, back-office request 2002 moves up to row 0.
            Assert.Contains("[0] 2002", screen);
        }

        [Fact]
        public void ABackOfficeRequest_OpensReadOnly()
        {
            using SignedInDevice device = new SignedInDevice();
            device.Execute("tap homeWorkRequests");

            // Row 1 is the back-office request 2001, which opens with its title disabled and its
            // send button hidden.
            string screen = device.Execute("pick recyclerView 1");

            Assert.Contains("title: Water leak under pump 1", screen);
            Assert.Contains("wrInfoTitle GmAutoComplete \"Water leak under pump 1\" (disabled)", screen);
            Assert.Contains("wrInfoBodyName TextView \"North site\"", screen);
            Assert.Contains("wrSend Button \"ENVOYER\" (gone)", screen);
        }

        [Fact]
        public void ConvertingARequest_WithItsCustomFieldsAnswered_ShowsTheNewWorkOrder()
        {
            using SignedInDevice device = SignedInDevice.OnOM();
            device.Execute("tap homeWorkRequests");

            // A long tap on row 1 offers to turn request 2001 into a work order.
            Assert.Contains("Faire de la demande 2001 un bon de travail ?", device.Execute("longtap recyclerView 1"));
            // Accepting opens the custom fields, whose send button stays disabled until the number
            // field is filled.
            Assert.Contains("customFieldsSend Button (disabled)", device.Execute("dialog button positive"));
            device.Execute("type customFieldNumber 1200");
            string screen = device.Execute("tap customFieldsSend");

            // The back office creates OT5001, and the list row then pairs request 2001 with it.
            Assert.Contains("toast: Bon de travail OT5001 créé : Water leak under pump 1", screen);
            Assert.Contains("2001 | OT5001 | Water leak under pump 1", screen);
        }
    }
}
