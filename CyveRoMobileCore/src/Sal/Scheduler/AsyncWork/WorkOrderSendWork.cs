/*
 * Sends work orders and then work reports, and publishes start and end messages on the MvvmCross
 * messenger so listeners receive the combined send result. Reports go out only when the work order
 * send had neither a network error nor an unknown error. A GMException becomes an end message
 * carrying either the error's display text or an unknown-error flag. Authentication denial is the
 * exception: it publishes no end message. In every case the exception is rethrown, so the base
 * records the failure.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Errors;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork
{
    public class WorkOrderSendWork : AsyncWorkBase
    {
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly IMvxMessenger mvxMessenger;
        private readonly IWorkOrderService workOrderService;


        public WorkOrderSendWork(IMvxMessenger mvxMessenger,
            IAppWorkOrderService appWorkOrderService,
            IWorkOrderService workOrderService)
            : base()
        {
            // Marks this work as a send work; the base default is false.
            IsSend = true;
            this.mvxMessenger = mvxMessenger;
            this.appWorkOrderService = appWorkOrderService;
            this.workOrderService = workOrderService;
        }

        public override async Task<bool> DoAsyncWork()
        {
            return await ExecuteDoAsyncWork(async () =>
            {
                // Created before the try so the catch block can fill it in and publish it even
                // when the first send throws.
                var sendResult = new SendResult();

                try
                {
                    mvxMessenger.Publish(new PaginatedSyncStartMessage(this));
                    sendResult = await appWorkOrderService.SendWorkOrderAsync();

                    // For example, if the work order send reports a network error, the reports
                    // step is skipped and that result goes straight into the end message.
                    if (!sendResult.IsNetworkError && !sendResult.IsUnknownError)
                    {
                        // Ensuite les relevés
                        sendResult.MergeIt(await workOrderService.SendWorkReportsAsync());
                    }

                    mvxMessenger.Publish(new PaginatedSyncEndMessage(this) { SendRes = sendResult });
                    return true;
                }
                catch (GMException gmex)
                {
                    var isAuthenticationDenied = false;
                    // A GMException with a null Error counts as not denied.
                    if (gmex.Error != null && gmex.Error.ErrorType == GmErrorType.AuthenticationDenied)
                        isAuthenticationDenied = true;
                    if (!isAuthenticationDenied)
                    {
                        // Uses the server message only when the error asks for it and it is
                        // non-empty, clearing any unknown-error flag left by the work order
                        // result; otherwise the result is flagged as an unknown error.
                        if ((gmex?.Error?.ShowMessage ?? false) && !string.IsNullOrEmpty(gmex.Error.Message))
                        {
                            sendResult.IsUnknownError = false;
                            sendResult.MessageToDisplay = gmex.Error.Message;
                        }
                        else
                        {
                            sendResult.IsUnknownError = true;
                        }

                        // Skipped on authentication denial, so in that case listeners get a start
                        // message but no end message for this run.
                        mvxMessenger.Publish(new PaginatedSyncEndMessage(this) { SendRes = sendResult });
                    }

                    // Rethrowing lets ExecuteDoAsyncWork set ExceptionDuringAsyncWork. Exceptions
                    // other than GMException are not caught here, so they publish no end message.
                    throw;
                }
            });
        }
    }
}
