/*
 * Lets the user add a photo by taking one with the camera or picking one from the library, and
 * returns its bytes. AddPhotoAsync resolves the MvvmCross picture chooser at call time, requests
 * photo permissions, and asks the user which source to use through a translated choice dialog. It
 * then runs the chooser on the main thread and copies the returned stream into a byte array.
 * Cancellation, errors, a missing chooser or an empty result all end in null, and the finally
 * block releases both the stream and any disposable chooser.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Enums;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Add Photo Service: it opens System picture choose to look for library or camera
    /// </summary>
    public class AddPhotoService : IAddPhotoService
    {
        private readonly ITranslationsService translationsService;
        private readonly IDeviceInfo deviceInfo;
        private readonly IMessageDialog messageDialog;
        private readonly IMvxLog mvxLog;
        private readonly IMvxMainThreadAsyncDispatcher mainThreadAsyncDispatcher;

        public AddPhotoService(IMessageDialog messageDialog,
                               ITranslationsService translationsService,
                               IDeviceInfo deviceInfo,
                               IMvxLogProvider mvxLogProvider,
                               IMvxMainThreadAsyncDispatcher mainThreadAsyncDispatcher)
        {
            this.messageDialog = messageDialog;
            this.translationsService = translationsService;
            this.deviceInfo = deviceInfo;
            this.mainThreadAsyncDispatcher = mainThreadAsyncDispatcher;
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        }

        /// <summary>
        /// Returns the picture bytes, or null when nothing was picked or anything failed, so
        /// callers must handle null rather than an exception.
        /// </summary>
        public async Task<byte[]> AddPhotoAsync()
        {
            if (Mvx.IoCProvider.TryResolve(out IMvxPictureChooserTask pictureChooser))
            {
                // Declared outside the try so the finally block can dispose whatever stream the
                // chooser returned.
                Stream strm = null;
                try
                {
                    deviceInfo.RequestPhotosPermissions();
                    var actions = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, bool>>()
                    {
                        new System.Collections.Generic.KeyValuePair<string, bool>(translationsService.GetLabel(Label.COMMON_TAKE_PICTURE), true),
                        new System.Collections.Generic.KeyValuePair<string, bool>(translationsService.GetLabel(Label.COMMON_CHOOSE_PHOTO), true)
                    };

                    string title = translationsService.GetLabel(Label.HEADER_MENU_ADD);
                    // Index 0 is the first action (take picture); any other returned index falls
                    // through to the library branch.
                    int choice = await messageDialog.ChooseAsync(translationsService.GetLabel(Label.QUEST_ADD_PHOTO), title, actions);
                    if (choice == 0)
                    {
                        // api camera crash if the browser is called
                        await mainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            // The maximum dimension comes from the device and 95 is the percent
                            // quality; passing false keeps exceptions from being masked, so they
                            // reach the catch blocks below.
                            strm = await pictureChooser.TakePictureAsync(deviceInfo.GetPhotoMaxDimensions(), 95);
                        }, false);
                    }
                    else
                    {
                        // api camera crash if the browser is called
                        await mainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            strm = await pictureChooser.ChoosePictureFromLibraryAsync(deviceInfo.GetPhotoMaxDimensions(), 95);
                        }, false);
                    }

                    if (strm != null)
                    {
                        using (var ms = new MemoryStream())
                        {
                            // The chooser's stream is copied into memory so the bytes outlive its
                            // disposal in finally.
                            await strm.CopyToAsync(ms);
                            return ms.ToArray();
                        }
                    }

                    return null;
                }
                catch (TaskCanceledException tce)
                {
                    // A cancelled picker is only logged; the user gets no message.
                    mvxLog.Trace("Photo or picture Cancelled {0}", tce.Message);

                    return null;
                }
                catch (Exception ex)
                {
                    mvxLog.Trace("Photo or picture error {0}", ex.Message);

                    // The user sees the translated error label followed by the inner exception's
                    // message, or the label alone when there is no inner exception.
                    messageDialog.SendLightMessage(translationsService.GetLabel(Label.BF_ERROR) + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));

                    return null;
                }
                finally
                {
                    strm?.Dispose();
                    (pictureChooser as IDisposable)?.Dispose();
                }
            }
            else
            {
                mvxLog.Error("");
                // Without a registered picture chooser the caller also gets null.
                return null;
            }
        }
    }
}
