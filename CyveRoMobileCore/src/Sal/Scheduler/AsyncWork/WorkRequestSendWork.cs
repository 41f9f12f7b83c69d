/*
 * Sends pending work requests as a scheduler work item flagged with IsSend. It publishes a start
 * message on the MvvmCross messenger before the send and an end message carrying the SendResult
 * after it.
 */
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class WorkRequestSendWork : AsyncWorkBase
    {
        private readonly IMvxMessenger mvxMessenger;
        private readonly IWReqSyncService wReqSyncService;

        public WorkRequestSendWork(IMvxMessenger mvxMessenger, IWReqSyncService wReqSyncService)
        {
            IsSend = true;

            this.mvxMessenger = mvxMessenger;
            this.wReqSyncService = wReqSyncService;
        }

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // Created before the try so the catch block still has a result to flag when
                // SendWorkRequestsAsync throws before returning one.
                var sendResult = new SendResult();

                try
                {
                    mvxMessenger.Publish(new PaginatedSyncStartMessage(this));

                    sendResult = await wReqSyncService.SendWorkRequestsAsync();

                    mvxMessenger.Publish(new PaginatedSyncEndMessage(this)
                    {
                        SendRes = sendResult
                    });

                    return true;
                }
                catch (GMException gmex)
                {
                    var isAuthenticationDenied = false;

                    // The null check on Error keeps a GMException without error details from
                    // throwing here; it is treated as not denied.
                    if (gmex.Error != null && gmex.Error.ErrorType == DMA.Common.Errors.GmErrorType.AuthenticationDenied)
                        isAuthenticationDenied = true;

                    // An authentication denial publishes no end message; any other GMException
                    // publishes one with IsUnknownError set on the default result.
                    if (isAuthenticationDenied == false)
                    {
                        sendResult.IsUnknownError = true;

                        mvxMessenger.Publish(new PaginatedSyncEndMessage(this)
                        {
                            SendRes = sendResult
                        });
                    }

                    // Every GMException is rethrown with its original stack, so ExecuteDoAsyncWork
                    // sees the failure even after the end message.
                    throw;
                }
            });
        }
    }
}
