/*
 * Wraps one static LicenseHandleModel so the rest of the application can ask whether a license is
 * valid, open the license window, and hear about license changes through LicenseUpdateEvent.
 * Initialise must run first: it stores the internal-mode flag, builds the model and hooks the
 * model's static update event. In internal mode every query reports a valid license and model
 * events are ignored. Dongle updates re-check the dongle, raise LicenseUpdateEvent with the
 * result, and open or close the shared unplugged dialog on the UI thread. Cloud updates raise the
 * event only on success.
 */
using System;
using API.LicenseHandle.Models;
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows.Threading;

namespace MeasurePro.LicenseHandle
{
    /// <summary>
    /// Payload for LicenseUpdateEvent holding a single validity flag; the parameterless constructor
    /// gives false.
    /// </summary>
    public class LicenseUpdate
    {
        public bool LicenseValid = false;
        public LicenseUpdate()
        {
            LicenseValid = false;
        }
        public LicenseUpdate(bool licenseValid)
        {
            LicenseValid = licenseValid;
        }
    }

    public static class APILicense
    {
        #region "Fields and Constructor"
        //Model to handle Dongle Licensing
        private static LicenseHandleModel license_handle_ = null;

        //License Dongle Dialogues
        private static LicenseDongleUpdateDialog licenseDongleUpdateDialog = null;

        //Bool to specify if API runs in INTERNAL mode
        private static bool APIInternalMode = false;

        #endregion

        #region "PublicMethods"

        /// <summary>
        /// Initialise the APILicense Handler
        /// </summary>
        /// <returns>true if successful</returns>
        public static bool Initialise(string language, bool API_internal_mode = false)
        {
            try
            {
                APIInternalMode = API_internal_mode;
                // Closes a dialog left over from an earlier call so a second Initialise does not
                // keep a stale reference.
                if (licenseDongleUpdateDialog != null)
                {
                    licenseDongleUpdateDialog.Close();
                    licenseDongleUpdateDialog = null;
                }
                license_handle_ = new LicenseHandleModel(APIInternalMode, language);
                // The event is static and outlives any model instance, so removing before adding
                // keeps exactly one subscription however often Initialise runs.
                LicenseHandleModel.LicenseUpdatedEvent -= LicenseHandleModel_LicenseUpdatedEvent;
                LicenseHandleModel.LicenseUpdatedEvent += LicenseHandleModel_LicenseUpdatedEvent;
                
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // If the model constructor throws, license_handle_ keeps its previous value (null
                // on a first call), so later queries fail inside their own try blocks and return
                // false or LICENSE_INVALID.
                return false;
            }

            return true;
        }

        public static event LicenseUpdateDelegate LicenseUpdateEvent;

        private static void LicenseHandleModel_LicenseUpdatedEvent(object sender, API.LicenseHandle.Models.LicenseUpdated e)
        {
            try
            {
                // Internal mode raises no LicenseUpdateEvent and shows no dialog.
                if (APIInternalMode)
                    return;

                LogError.logger.Debug("LicenseUpdated event triggered");
                if (e.LicenseType == API.LicenseHandle.Models.LicenseType.LICENSE_DONGLE) //DONGLE
                {
                    // A plug-out goes to PopUpLicenseNotFound, which checks the dongle again
                    // before reacting.
                    if(e.LicenseUpdate == API.LicenseHandle.Models.LicenseUpdate.LICENSEUPDATE_DONGLE_PLUGGED_OUT)
                    {
                        //PopUp License Not found
                        PopUpLicenseNotFound();
                    }
                    else
                    {
                        // For any other dongle update the dongle is queried afresh rather than
                        // relying on the event's own error code.
                        API.LicenseHandle.Models.LicenseErrorCodes errorCode = IsDongleAccessible();

                        bool validated = false;
                        // With the unplugged dialog open, a valid dongle closes it on the UI
                        // thread and clears the reference; an invalid one leaves it open and
                        // validated stays false.
                        if (licenseDongleUpdateDialog != null)
                        {
                            if (errorCode == API.LicenseHandle.Models.LicenseErrorCodes.LICENSE_VALID)
                            {
                                //Close LicenseDongleUpdateDialog
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    licenseDongleUpdateDialog.OnClickClose();
                                }, true, DispatcherPriority.Normal);

                                // Clearing the reference lets the next plug-out create a new
                                // dialog instead of closing this one again.
                                licenseDongleUpdateDialog = null;
                                LogError.logger.Info("Dongle License was validated and pop closed.");
                                validated = true;
                            }
                        }
                        else
                        {
                            if (errorCode == API.LicenseHandle.Models.LicenseErrorCodes.LICENSE_VALID)
                            {
                                //Dongle License was validated and MP License Information to be updated
                                LogError.logger.Info("Dongle License was validated.");
                                validated = true;
                            }
                        }

                        //Inform StatusBarSetup
                        LicenseUpdate licenseUpdate = new LicenseUpdate(validated);
                        // Raised on every dongle update other than a plug-out, carrying true
                        // or false.
                        LicenseUpdateEvent?.Invoke(licenseUpdate);
                    }                    
                }
                else {
                    //CLOUD License Success, else failure will be handled for an pop-up
                    if(e.LicenseErrorCodes == API.LicenseHandle.Models.LicenseErrorCodes.LICENSE_VALID)
                    {
                        // A cloud update that is not LICENSE_VALID raises nothing from here.
                        LicenseUpdate licenseUpdate = new LicenseUpdate(true);
                        LicenseUpdateEvent?.Invoke(licenseUpdate);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Is MeasurePro License valid to work?
        /// </summary>
        /// <returns>true if valid license is present</returns>
        public static bool IsLicenseValid()
        {
            try
            {
                if (APIInternalMode)
                    return true;

                // Throws if Initialise never created the model; the catch then reports false.
                return license_handle_.IsLicenseValid(true);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        public static bool GetLicenseDetails()
        {
            try
            {
                if (APIInternalMode)
                    return true;

                // Internal mode returns true without opening any window.
                return license_handle_.OpenLicenseUI();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

                return false;
            }
        }
        #endregion

        #region "PrivateMethods"

        /// <summary>
        /// PopUpLicenseNotFound
        /// </summary>
        private static void PopUpLicenseNotFound()
        {
            try
            {
                // The dongle is checked again after the plug-out; if it still answers
                // LICENSE_VALID, nothing is shown and no event is raised.
                LicenseErrorCodes checkDongle = IsDongleAccessible();
                if (checkDongle == API.LicenseHandle.Models.LicenseErrorCodes.LICENSE_VALID)
                {
                    return;
                }
                else
                {
                    //Inform StatusBarSetup
                    LicenseUpdate licenseUpdate = new LicenseUpdate(false);
                    // Subscribers hear false before any dialog work, so the status is updated even
                    // if the dialog code below throws.
                    LicenseUpdateEvent?.Invoke(licenseUpdate);

                    try
                    {
                        //Close if a License Pop already opened
                        if (licenseDongleUpdateDialog != null)
                        {
                            // Any existing dialog is closed first so only one dialog stays
                            // referenced; a failure here is logged and the new dialog is still
                            // built.
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                licenseDongleUpdateDialog.OnClickClose();
                                licenseDongleUpdateDialog = null;
                            }, true, DispatcherPriority.Normal);
                        }
                    }
                    catch (Exception err)
                    {
                        LogError.logger.Error("Exception While CLosing licenseDongleUpdateDialog Message: " + err.Message);
                        LogError.logger.Error("Exception While CLosing licenseDongleUpdateDialog Stack Trace: " + err.StackTrace);
                    }

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Built on the UI thread with MainWindow.Instance as owner; the message
                        // joins four resource strings, with a blank line between the second and
                        // third.
                        licenseDongleUpdateDialog = new LicenseDongleUpdateDialog
                        {
                            Owner = (System.Windows.Window)MainWindow.Instance
                        };
                        var str = Properties.Resources.VizMessLicenseDondleUplugged1 + "\n" +
                                  Properties.Resources.VizMessLicenseDondleUplugged2 + "\n\n" +
                                  Properties.Resources.VizMessLicenseDondleUplugged3 + "\n" +
                                  Properties.Resources.VizMessLicenseDondleUplugged4 + "\n";
                        licenseDongleUpdateDialog.UpdateText(str);
                        licenseDongleUpdateDialog.OnClickShow();

                    }, true, DispatcherPriority.Normal);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Check if MeasurePro Dongle is accessible and valid
        /// </summary>
        /// <returns>LicenseErrorCodes valid Response if accessible</returns>
        public static LicenseErrorCodes IsDongleAccessible()
        {
            try
            {
                // Internal mode treats the dongle as present and valid without touching the model.
                if (APIInternalMode)
                    return LicenseErrorCodes.LICENSE_VALID;

                return license_handle_.IsDongleAccessible();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Any exception is reported as LICENSE_INVALID, which callers treat as an
                // inaccessible dongle.
                return LicenseErrorCodes.LICENSE_INVALID;
            }
        }
        #endregion
    }
}
