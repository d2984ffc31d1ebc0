/*
 * Checks a software license that comes either from an online key or from a USB dongle, and keeps
 * watching it after startup. IsLicenseValid loads the stored type and key from the current user's
 * registry and runs CheckLicense. CheckLicense validates the key online first and falls back to
 * the dongle. If the result is not valid, IsLicenseValid opens the license dialog; on success it
 * writes the registry back. The dongle path opens the device, reads its serial number and stored
 * key, and checks the key online; when the online call returns nothing it judges the license from
 * dates kept on the dongle. A timer and a drive-removal hook keep checking afterwards and report
 * changes through the static LicenseUpdatedEvent. LicenseInfo, DongleSN and IsMPLicenseValid are
 * shared state that most of these methods rewrite.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using Dolinay;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Reflection;
using RestSharp;
using System.Net.Mail;
using System.Net;
using Newtonsoft.Json.Linq;

namespace API.LicenseHandle.Models
{
    public class LicenseHandleModel
    {
        /// <summary>
        /// The event is static, so every subscriber hears updates raised by any instance, including
        /// the timer and the drive hook of each instance that started them.
        /// </summary>
        public static event LicenseUpdatedDelegate LicenseUpdatedEvent;

        /// <summary>
        /// This is non-null only while OpenLicenseUI is running. The drive-removal handler raises
        /// no plug events while it is set, so the dialog's own checks are not interrupted by them.
        /// </summary>
        private LicenseUI license_ui;
        /// <summary>
        /// OnlineKeyCheck and ReadLicenseInfoFromRegistry replace this object as a whole rather
        /// than editing it. ReadLicenseInfoFromRegistry can also set it to null, and methods that
        /// dereference it then end in their catch blocks.
        /// </summary>
        public LicenseInfo LicenseInfo { get; private set; } = new LicenseInfo();
        /// <summary>
        /// USBLicense fills this from the dongle's hardware serial before it calls OnlineKeyCheck.
        /// OnlineKeyCheck then compares it with the serial embedded in the online license name, so
        /// that order of calls matters.
        /// </summary>
        private string DongleSN { get; set; } = "";

        private const string account = "YOUR_KEYGEN_ACCOUNT_ID";
        const string URLhead = "https://api.keygen.sh/v1/accounts/YOUR_KEYGEN_ACCOUNT_ID";
        /// <summary>
        /// The client is static and shared by all instances, so timeouts set by one constructor
        /// apply to every later request.
        /// </summary>
        private static RestClient client = new RestClient(URLhead);
        /// <summary>
        /// This holds the outcome of the last CheckLicense or IsLicenseValid run. OpenLicenseUI
        /// returns whatever value it holds once the dialog setup returns.
        /// </summary>
        private bool IsMPLicenseValid = false;

        private DriveDetector driveDetector;

        /// <summary>
        /// This is a Windows Forms timer, so Tick is raised through the creating thread's message
        /// loop, not on a worker thread.
        /// </summary>
        private System.Windows.Forms.Timer timerForLicenseCheck;

        /// <summary>
        /// The constructor sets the culture for this thread and as the default for new threads,
        /// then sets REST timeouts and starts the drive watcher and the five-second expiry timer. A
        /// language name CultureInfo rejects is logged and construction goes on, but the timeout
        /// lines in the same try block are then skipped.
        /// </summary>
        public LicenseHandleModel(string language)
        {
            try
            {
                try
                {
                    CultureInfo ci = new CultureInfo(language);
                    Thread.CurrentThread.CurrentCulture = ci;
                    Thread.CurrentThread.CurrentUICulture = ci;
                    CultureInfo.DefaultThreadCurrentCulture = ci;
                    CultureInfo.DefaultThreadCurrentUICulture = ci;
                    LogError.logger.Info("Langauage set to: " + language);

                    // Both timeouts are in milliseconds: 15000 is 15 seconds per request. Because
                    // the client is static, this affects all instances.
                    client.Timeout = 15000;
                    client.ReadWriteTimeout = 15000;
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception While Setting Language Message: " + ex.Message);
                    LogError.logger.Error("Exception While Setting Language Stack Trace: " + ex.StackTrace);
                }
                

                driveDetector = new DriveDetector();
                // Only removal is hooked; a dongle coming back is detected inside the removal
                // handler by re-probing the device.
                driveDetector.DeviceRemoved += DriveDetector_DeviceRemoved;

                timerForLicenseCheck = new System.Windows.Forms.Timer();
                timerForLicenseCheck.Tick += TimerForLicenseCheck_Tick;
                timerForLicenseCheck.Interval = 5 * 1000; // 5 seconds
                timerForLicenseCheck.Enabled = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// With APIInternalMode true, this constructor sets no culture, no client timeouts, no
        /// drive watcher and no timer. The instance then only does work through explicit calls such
        /// as IsLicenseValid or CheckLicense.
        /// </summary>
        public LicenseHandleModel(bool APIInternalMode, string language)
        {
            try
            {
                if (!APIInternalMode)
                {
                    try
                    {
                        CultureInfo ci = new CultureInfo(language);
                        Thread.CurrentThread.CurrentCulture = ci;
                        Thread.CurrentThread.CurrentUICulture = ci;
                        CultureInfo.DefaultThreadCurrentCulture = ci;
                        CultureInfo.DefaultThreadCurrentUICulture = ci;
                        LogError.logger.Info("Langauage set to: " + language);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception While Setting Language Message: " + ex.Message);
                        LogError.logger.Error("Exception While Setting Language Stack Trace: " + ex.StackTrace);
                    }                    

                    driveDetector = new DriveDetector();
                    driveDetector.DeviceRemoved += DriveDetector_DeviceRemoved;

                    timerForLicenseCheck = new System.Windows.Forms.Timer();
                    timerForLicenseCheck.Tick += TimerForLicenseCheck_Tick;
                    timerForLicenseCheck.Interval = 5 * 1000; // 5 seconds
                    timerForLicenseCheck.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Each tick compares the clock with LicenseInfo.Expiration and does no network or dongle
        /// I/O. Nothing stops the timer here, so the expired event repeats every five seconds while
        /// the check fails. If LicenseInfo is null, building the payload throws and the catch logs
        /// it, so no event is raised.
        /// </summary>
        private void TimerForLicenseCheck_Tick(object sender, EventArgs e)
        {
            try
            {
                LicenseErrorCodes licenseErrorCodes = CheckLcenseKeyValid();
                if (licenseErrorCodes != LicenseErrorCodes.LICENSE_VALID)
                {
                    LogError.logger.Error("Soft Key Expired");

                    LicenseUpdated licenseUpdated = new LicenseUpdated()
                    {
                        LicenseType = LicenseInfo.LicenseType,
                        LicenseUpdate = LicenseUpdate.LICENSEUPDATE_KEY_EXPIRED,
                        LicenseErrorCodes = licenseErrorCodes
                    };
                    LicenseUpdatedEvent?.Invoke(this, licenseUpdated);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The handler runs for any drive removal, but acts only when the current license is a
        /// dongle. IsDongleAccessible runs a full USBLicense, including the online key check, so
        /// each removal can cost a network round trip. HW_ACCESS_FAILED is reported as unplugged.
        /// Any other result, including an invalid or expired license on a present dongle, is
        /// reported as plugged in.
        /// </summary>
        private void DriveDetector_DeviceRemoved(object sender, DriveDetectorEventArgs e)
        {
            try
            {
                if (this.LicenseInfo.LicenseType == LicenseType.LICENSE_DONGLE)
                {
                    LicenseErrorCodes dongleState = IsDongleAccessible();
                    if (dongleState == LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED && license_ui == null)
                    {
                        LogError.logger.Error("USB Drive Removed");

                        LicenseUpdated licenseUpdated = new LicenseUpdated()
                        {
                            LicenseType = LicenseType.LICENSE_DONGLE,
                            LicenseUpdate = LicenseUpdate.LICENSEUPDATE_DONGLE_PLUGGED_OUT,
                            LicenseErrorCodes = dongleState
                        };
                        LicenseUpdatedEvent?.Invoke(this, licenseUpdated);
                    }
                    else if (dongleState != LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED && license_ui == null)
                    {
                        LogError.logger.Error("USB Plugged In");
                        LicenseUpdated licenseUpdated = new LicenseUpdated()
                        {
                            LicenseType = LicenseType.LICENSE_DONGLE,
                            LicenseUpdate = LicenseUpdate.LICENSEUPDATE_DONGLE_PLUGGED_IN
                        };
                        LicenseUpdatedEvent?.Invoke(this, licenseUpdated);
                    }
                    LogError.logger.Info("Dongle Found!");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }   
        }

        /// <summary>
        /// The registry is read first so that CheckLicense works with the stored key. With
        /// popUpIfInvalid, any non-valid result opens the dialog and returns IsMPLicenseValid as it
        /// stands afterwards, skipping the registry write below; OpenLicenseUI does its own write.
        /// Without popUpIfInvalid, the result of CheckLicense decides the return value directly.
        /// </summary>
        public bool IsLicenseValid(bool popUpIfInvalid = true)
        {
            bool ret = false;
            try
            {
                LicenseErrorCodes licenseErrorCodes = LicenseErrorCodes.LICENSE_NONE;
                // If the registry key holds fewer than two values, LicenseInfo becomes null.
                // CheckLicense then fails reading the key and returns LICENSE_INVALID, so the
                // dialog path is taken.
                ReadLicenseInfoFromRegistry();
                licenseErrorCodes = CheckLicense(true);
                if (popUpIfInvalid)
                {
                    switch (licenseErrorCodes)
                    {
                        case LicenseErrorCodes.LICENSE_VALID:
                            break;
                        default:
                            OpenLicenseUI();
                            return IsMPLicenseValid;
                    }        
                }

                if (licenseErrorCodes == LicenseErrorCodes.LICENSE_VALID)
                {
                    ret = true;
                    IsMPLicenseValid = true;
                    WriteLicenseInfoToRegistry();

                }
                else
                {
                    ret = false;
                    IsMPLicenseValid = false;
                }

                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ret;
            }
        }
        /// <summary>
        /// With CheckAllTypes false, only the stored type is checked; any other type leaves
        /// LICENSE_NONE, which counts as invalid. With true, the soft key is tried first and the
        /// dongle second. Both paths update LicenseInfo.Valid and IsMPLicenseValid, but an
        /// exception returns LICENSE_INVALID without touching either flag.
        /// </summary>
        public LicenseErrorCodes CheckLicense(bool CheckAllTypes = false)
        {
            LicenseErrorCodes licenseErrorCodes = LicenseErrorCodes.LICENSE_NONE;
            try
            {
                if (CheckAllTypes == false)
                {
                    switch (this.LicenseInfo.LicenseType)
                    {
                        case LicenseType.LICENSE_SOFT_KEY:
                            licenseErrorCodes = OnlineKeyCheck(this.LicenseInfo.Key, LicenseType.LICENSE_SOFT_KEY);
                            break;
                        case LicenseType.LICENSE_DONGLE:
                            licenseErrorCodes = USBLicense();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // A valid soft key returns here without opening the dongle. A non-valid online
                    // answer still replaces LicenseInfo before the dongle is tried, and the dongle
                    // check replaces it again.
                    licenseErrorCodes = OnlineKeyCheck(this.LicenseInfo.Key, LicenseType.LICENSE_SOFT_KEY);
                    if (licenseErrorCodes != LicenseErrorCodes.LICENSE_VALID)
                    {
                        licenseErrorCodes = USBLicense();
                        if (licenseErrorCodes != LicenseErrorCodes.LICENSE_VALID)
                        {
                            // Every dongle failure collapses to LICENSE_NONE, so a caller of the
                            // all-types check cannot tell an unplugged dongle from an expired one.
                            // For example, a soft key answering EXPIRED followed by a dongle open
                            // failure yields LICENSE_NONE.
                            licenseErrorCodes = LicenseErrorCodes.LICENSE_NONE;
                        }
                    }
                }

                if (licenseErrorCodes == LicenseErrorCodes.LICENSE_VALID)
                {
                    LicenseInfo.Valid = true;
                    IsMPLicenseValid = true;
                    LogError.logger.Info("License check returned " + licenseErrorCodes.ToString());
                }
                else
                {
                    LicenseInfo.Valid = false;
                    IsMPLicenseValid = false;
                    LogError.logger.Info("License check returned " + licenseErrorCodes.ToString());
                }
                return licenseErrorCodes;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return LicenseErrorCodes.LICENSE_INVALID;
            }
        }
        /// <summary>
        /// The dialog receives this model and the current LicenseInfo. The return value is
        /// IsMPLicenseValid as left by whatever validation ran through this model before SetUpUI
        /// returned. A valid result is persisted to the registry before the method returns.
        /// </summary>
        public bool OpenLicenseUI()
        {
            try
            {
                if (license_ui != null)
                {
                    license_ui = null;
                }
                license_ui = new LicenseUI(this);
                license_ui.SetUpUI(LicenseInfo);

                if (IsMPLicenseValid)
                {
                    WriteLicenseInfoToRegistry();
                }
                // Clearing the reference re-enables the plug events raised by the drive-removal
                // handler.
                license_ui = null;
                return IsMPLicenseValid;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// The method POSTs to the validate-key action relative to the client's base address. The
        /// body is {meta:{key}}, or {meta:{key, scope:{fingerprint}}} when a fingerprint is given.
        /// Only an HTTP 200 reply is parsed and returned. Every other outcome returns null: a 400
        /// rejection, a status of 0 when no HTTP response arrived, or any other code. Callers
        /// therefore cannot tell a rejected key from a network failure.
        /// </summary>
        private JObject ValidateKey(string key, string finger)
        {
            try
            {
                var request = new RestRequest("licenses/actions/validate-key", Method.POST);
                object bodyObj = new object();
                if (finger == null)
                {
                    bodyObj = new
                    {
                        meta = new
                        {
                            key = key
                        }
                    };
                }
                else
                {
                    bodyObj = new
                    {
                        meta = new
                        {
                            key = key,
                            scope = new
                            {
                                fingerprint = finger
                            }
                        }
                    };
                }
                request.AddJsonBody(bodyObj);

                IRestResponse validate = null;
                try
                {
                    validate = client.Execute(request);
                }
                catch (WebException ex)
                {
                    LogError.logger.Error("WebException Message: " + ex.Message);
                    LogError.logger.Error("WebException Stack Trace: " + ex.StackTrace);

                }
                if (validate.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    dynamic jsonObject = JObject.Parse(validate.Content);
                    return jsonObject;
                }
                else if (validate.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    LogError.logger.Info("Unable to validate key. No Valid License found");
                }
                else if ((int)validate.StatusCode == 0)
                {
                    LogError.logger.Info("Unable to validate key. Please check your internet connection!");
                }
                else
                {
                    LogError.logger.Info("Unable to validate key. Status Code: " + validate.StatusCode.ToString());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        private string ExpirationMessage(string expire)
        {
            try
            {
                DateTime expireTime = DateTime.Parse(expire).ToLocalTime();
                LicenseInfo.Expiration = expireTime;
                DateTime current = DateTime.Now;

                double daysTilExpire = expireTime.Subtract(current).TotalDays;
                if (daysTilExpire < 0)
                {
                    DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Your license expired today on " + expireTime.ToString() + ". Please contact Contoso support for renewal or for activating renewed license!", "MeasurePro License Handle", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (daysTilExpire == 1)
                {
                    DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Your license will expire on " + expireTime.ToString() + ". Please contact Contoso support for renewal or for activating renewed license!", "MeasurePro License Handle", MessageBoxButton.OK, MessageBoxImage.Information);
                    return null;
                }
                else if (daysTilExpire <= 30)
                {
                    System.Windows.MessageBox.Show(string.Format("Your license will expire in " + Math.Ceiling(daysTilExpire).ToString() + " day(s) at {0:d} {0:t}. Please renew as soon as possible!", expireTime), "Expiration");
                    DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Your license will expirein " + Math.Ceiling(daysTilExpire).ToString() + " day(s). Please contact Contoso support for renewal or for activating renewed license!", "MeasurePro License Handle", MessageBoxButton.OK, MessageBoxImage.Information);
                    return null;
                }
                else
                {
                    return expire;
                }
                return expire;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }
        private string GetMacAddress()
        {
            string macAddresses = NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up).Select(nic => nic.GetPhysicalAddress().ToString()).FirstOrDefault();
            if (macAddresses == null)
            {
                System.Windows.MessageBox.Show("Failure to activate this machine: Could not get the Mac Address of this device.", "Error");
                return null;
            }
            return macAddresses;
        }

        public void UpdateLicenseType(LicenseType licenseType, string key)
        {
            try
            {
                this.LicenseInfo.LicenseType = licenseType;
                this.LicenseInfo.Key = key;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void UpdateLicenseKey(string key)
        {
            try
            {
                this.LicenseInfo.Key = key;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The key is upper-cased before sending, so case in the stored key does not matter to the
        /// service. The reply's meta.constant gives the state, and data.attributes.name and
        /// data.attributes.expiry feed a new LicenseInfo. A null key throws and yields
        /// LICENSE_INVALID. A null reply yields LICENSE_ONLINE_VALIDATION_FAILED, which USBLicense
        /// uses as its signal to validate offline.
        /// </summary>
        private LicenseErrorCodes OnlineKeyCheck(string key, LicenseType licenseType)
        {
            LicenseErrorCodes retVal = LicenseErrorCodes.LICENSE_NONE;
            try
            {
                dynamic dynTemp = ValidateKey(key.ToUpper(), null);
                if (dynTemp != null)
                {
                    string license_state = dynTemp.meta.constant;
                    string license_messageString = (string)dynTemp.data.attributes.name;                    

                    // For dongle licenses, the name is read as "text;serial". For example, "Lab
                    // A;12345" with DongleSN "12345" leaves the message "Lab A". With DongleSN
                    // "999", the method records "12345" as LicenseDongleSN and returns
                    // LICENSE_INVALID. A name without ';' passes with no serial check.
                    if (licenseType == LicenseType.LICENSE_DONGLE)
                    {
                        string[] delimitedLicenseMessageString = license_messageString.Split(';');
                        if (delimitedLicenseMessageString.Length > 1)
                        {
                            if (DongleSN != delimitedLicenseMessageString[1])
                            {
                                LogError.logger.Warn("Dongle SN mismatch. 1. "+ DongleSN+" 2. "+ delimitedLicenseMessageString[1]);
                                if (LicenseInfo != null)
                                {
                                    LicenseInfo.LicenseDongleSN = delimitedLicenseMessageString[1];
                                }
                                retVal = LicenseErrorCodes.LICENSE_INVALID;
                                return retVal;
                            }
                            LogError.logger.Warn("Dongle SN Match: " + DongleSN);
                            license_messageString = delimitedLicenseMessageString[0];
                        }
                        else
                        {
                            LogError.logger.Warn("Dongle SN "+ DongleSN+ ". Only one found.");
                        }
                    }

                    // LicenseInfo is replaced whatever state the service reports, so an expired or
                    // suspended key still updates Expiration. The timer then measures against that
                    // date.
                    LicenseInfo licenseInfo = new LicenseInfo(licenseType, key, null, license_messageString, DongleSN);
                    licenseInfo.Expiration = (DateTime)dynTemp.data.attributes.expiry;
                    this.LicenseInfo = licenseInfo;

                    LogError.logger.Warn("License is : " + license_state);
                    // Only the four listed constants are told apart; any other state the service
                    // returns counts as LICENSE_INVALID.
                    if (license_state == "VALID")
                    {
                        retVal = LicenseErrorCodes.LICENSE_VALID;
                    }
                    else if (license_state == "SUSPENDED")
                    {
                        retVal = LicenseErrorCodes.LICENSE_SUSPENDED;
                    }
                    else if (license_state == "EXPIRED")
                    {
                        retVal = LicenseErrorCodes.LICENSE_EXPIRED;
                    }
                    else
                    {
                        retVal = LicenseErrorCodes.LICENSE_INVALID;
                    }
                }
                else
                {
                    retVal = LicenseErrorCodes.LICENSE_ONLINE_VALIDATION_FAILED;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                retVal = LicenseErrorCodes.LICENSE_INVALID;
            }
            return retVal;
        }

        /// <summary>
        /// The steps run in this order: open the device, read the hardware serial into DongleSN,
        /// log in, read the stored key from block 3, and check that key online. An online success
        /// then syncs the expiry kept in block 5. A null online reply instead switches to offline
        /// validation from blocks 5 and 6. Any other online result, such as an expired, suspended
        /// or mismatched license, is returned without the offline fallback. On success, the
        /// last-access date in block 6 is stamped before the handle is closed.
        /// </summary>
        private LicenseErrorCodes USBLicense()
        {
            // open handle
            IntPtr usbdev_handle = new IntPtr();
            usbdev_handle = IntPtr.Zero;
            try
            {
                // When open fails, no handle was obtained, so the method returns without calling
                // LC_close.
                uint TempA = LCDefine.LC_open((uint)0, (uint)0, ref usbdev_handle);
                if (TempA != (uint)LCDefine.LC_OPEN_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License Open Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_OPEN_FAILED));
                    return LicenseErrorCodes.LICENSE_DONGLE_OPEN_FAILED;
                }

                // get hardware info structure
                LCDefine.LC_hardware_info hwi = new LCDefine.LC_hardware_info();
                if (LCDefine.LC_get_hardware_info(usbdev_handle, ref hwi) != (uint)LCDefine.LC_GET_HARDWARE_INFO_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License get HW info Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED));
                    LCDefine.LC_close(usbdev_handle);
                    return LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED;
                }
                else
                {
                    // The serial bytes are decoded with the system's default code page. They must
                    // be stored in DongleSN before OnlineKeyCheck runs, because that method
                    // compares against it.
                    string SerialNumber = Encoding.Default.GetString(hwi.serialNumber);
                    DongleSN = SerialNumber;
                }

                // perform login as supervisor: password1=0
                byte[] password1 = Encoding.ASCII.GetBytes("DONGLE_SUPERVISOR_PASSWORD");
                // The supervisor login is tried first and the user login second; the code reaches
                // the block reads when either one succeeds.
                if (LCDefine.LC_passwd(usbdev_handle, 0, password1) != (uint)LCDefine.LC_PASSWD_ERRORS.LC_OK)
                {
                    // perform login as user: password2=1
                    password1 = Encoding.ASCII.GetBytes("DONGLE_USER_PASSWORD");
                    if (LCDefine.LC_passwd(usbdev_handle, 1, password1) != (uint)LCDefine.LC_PASSWD_ERRORS.LC_OK)
                    {
                        LogError.logger.Warn("Dongle License Login Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_LOGIN_FAILED));
                        LCDefine.LC_close(usbdev_handle);
                        return LicenseErrorCodes.LICENSE_DONGLE_LOGIN_FAILED;
                    }
                }

                byte[] data = new byte[512];
                // Block 3 is read into a 512-byte buffer and is expected to hold "key;…". The key
                // is the text before the first ';'. With no ';', the key stays empty and still
                // goes to OnlineKeyCheck, which falls to the offline branch when the service does
                // not answer OK.
                if (LCDefine.LC_read(usbdev_handle, 3, data) != (uint)LCDefine.LC_READ_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License access 3 Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED));
                    LCDefine.LC_close(usbdev_handle);
                    return LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED;
                }                
                string[] delimitedData = Encoding.Default.GetString(data).Split(';');
                string savedLicenseKey ="";
                if (delimitedData.Length > 1)
                {
                    savedLicenseKey = delimitedData[0];
                }

                LicenseErrorCodes retVal = LicenseErrorCodes.LICENSE_NONE;
                retVal = OnlineKeyCheck(savedLicenseKey, LicenseType.LICENSE_DONGLE);
                if (retVal == LicenseErrorCodes.LICENSE_VALID)
                {
                    // The online expiry now in LicenseInfo is compared with the dongle's copy, so
                    // a later offline run uses an up-to-date date.
                    retVal = CheckAndUpdateExpiryDateOnDongleBasedOnOnlineAccess(usbdev_handle);
                }
                else if(retVal == LicenseErrorCodes.LICENSE_ONLINE_VALIDATION_FAILED)
                {
                    // Only a missing online answer leads here. Because ValidateKey returns null
                    // for every non-OK reply, a key the service rejects also takes this branch.
                    retVal = OfllineDongleLicenseValidation(usbdev_handle);
                }
                if (retVal == LicenseErrorCodes.LICENSE_VALID)
                {
                    // The stamp goes in after any successful path, so the next offline run can
                    // spot a clock set back before this moment.
                    UpdateLastAccessedDateOnDongle(usbdev_handle);
                }
                LCDefine.LC_close(usbdev_handle);
                return retVal;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LCDefine.LC_close(usbdev_handle);
                return LicenseErrorCodes.LICENSE_INVALID;
            }
        }

        /// <summary>
        /// Block 5 is read as "field;expiry;…". If the online expiry in LicenseInfo equals the
        /// stored date, the method returns valid without writing. If the online date is earlier and
        /// already past, it returns LICENSE_EXPIRED. In every other case it rewrites the block as
        /// "field;" + ";" + the online expiry at midnight + ";" and stamps the last-access date.
        /// Dates are written with ToString and read with Parse under the current culture, so the
        /// text only parses back under a compatible culture.
        /// </summary>
        private LicenseErrorCodes CheckAndUpdateExpiryDateOnDongleBasedOnOnlineAccess(IntPtr handle)
        {
            try
            {
                byte[] dataBuffer = new byte[512];
                if (LCDefine.LC_read(handle, 5, dataBuffer) != (uint)LCDefine.LC_READ_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License access 5 Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED));
                    LCDefine.LC_close(handle);
                    return LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED;
                }
                string[] delimitedDataBuffer = Encoding.Default.GetString(dataBuffer).Split(';');

                string savedLicenceKeyString = "";
                if (delimitedDataBuffer.Length > 1)
                {
                    savedLicenceKeyString = delimitedDataBuffer[0];
                    DateTime savedExpirationDate = DateTime.Parse(delimitedDataBuffer[1]);

                    // CompareTo is negative when the online expiry is earlier than the date stored
                    // on the dongle, and positive when the online date is later, for example after
                    // a renewal.
                    int match = LicenseInfo.Expiration.CompareTo(savedExpirationDate);
                    if (match == 0)
                    {
                        LogError.logger.Warn("Expiration Match");
                        return LicenseErrorCodes.LICENSE_VALID;
                    }
                    else if (match < 0)
                    {
                        LogError.logger.Warn("Expiration Mismatch. Updating the dongle expiration to online one. Dongle is later than online.");
                        // An online date that is earlier but still in the future does not return;
                        // it falls through and overwrites the dongle's later date.
                        if (DateTime.Now.CompareTo(LicenseInfo.Expiration) > 0)
                        {
                            LogError.logger.Warn("Expiration Mismatch. Online License has expired");
                            return LicenseErrorCodes.LICENSE_EXPIRED;
                        }
                    }
                }
                else
                {
                    savedLicenceKeyString = DateTime.Now.ToString() + ";";
                }
                
                DateTime expirationDate = LicenseInfo.Expiration;
                byte[] dataUpdate = Encoding.ASCII.GetBytes(savedLicenceKeyString + ";" + expirationDate.Date.ToString() + ";");
                if (LCDefine.LC_write(handle, 5, dataUpdate) != (uint)LCDefine.LC_WRITE_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License access 5 Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED));
                    LCDefine.LC_close(handle);
                    return LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED;
                }
                UpdateLastAccessedDateOnDongle(handle);

                return LicenseErrorCodes.LICENSE_VALID;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return LicenseErrorCodes.LICENSE_INVALID;
            }
        }

        /// <summary>
        /// This is the offline path. It rejects the license if the expiry in the second field of
        /// block 5 is past. It then reads the last-access date from block 6 and rejects the license
        /// if that date lies three or more days ahead of the current clock, which catches a clock
        /// that was turned back. On success it makes LicenseInfo a dongle license with the stored
        /// expiry. A block 5 with no ';' throws on the index and ends as LICENSE_INVALID.
        /// </summary>
        private LicenseErrorCodes OfllineDongleLicenseValidation(IntPtr handle)
        {
            try
            {
                byte[] dataBuffer = new byte[512];
                if (LCDefine.LC_read(handle, 5, dataBuffer) != (uint)LCDefine.LC_READ_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License access 5 Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED));
                    LCDefine.LC_close(handle);
                    return LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED;
                }
                string savedLicenseKeyString = Encoding.Default.GetString(dataBuffer);
                savedLicenseKeyString.Trim('\0');
                string[] delimitedData = savedLicenseKeyString.Split(';');

                DateTime start_date = DateTime.Now;
                LogError.logger.Warn("start_date: " + start_date.ToString());

                string end_date_string = delimitedData[1];
                LogError.logger.Warn("end_date_string: " + end_date_string);
                DateTime end_date = DateTime.Parse(end_date_string);
                LogError.logger.Warn("end_date: " + end_date.ToString());
                // A negative span means the stored expiry lies before now.
                if(end_date.Subtract(start_date).TotalDays < 0)
                {
                    LogError.logger.Warn("Offline Dongle License has expired: " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_EXPIRED));
                    return LicenseErrorCodes.LICENSE_EXPIRED;
                }

                byte[] dataBuffer_last_accessed = new byte[512];
                if (LCDefine.LC_read(handle, 6, dataBuffer_last_accessed) != (uint)LCDefine.LC_READ_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License access 6 Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED));
                    LCDefine.LC_close(handle);
                    return LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED;
                }
                savedLicenseKeyString = Encoding.Default.GetString(dataBuffer_last_accessed);
                savedLicenseKeyString = savedLicenseKeyString.Trim('\0');
                string[] details = savedLicenseKeyString.Split(';');

                // A stamped block 6 always contains "date;", so fewer than two parts means it was
                // never written.
                if(details.Length < 2)
                {
                    LogError.logger.Warn("Dongle Last Accessed Date not present: " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_INVALID));
                    return LicenseErrorCodes.LICENSE_INVALID;
                }

                try
                {
                    if (details.Length == 2)
                    {
                        LogError.logger.Info(" detaiils[0]: " + details[0] + " detaiils[1]: " + details[1]);
                    }
                    else
                    {
                        LogError.logger.Info(" detaiils.Length : " + details.Length.ToString());
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Dumping detaiils Length Message: " + ex.Message);
                    LogError.logger.Error("Exception Dumping detaiils Length Stack Trace: " + ex.StackTrace);
                }
                


                // Defaulting to now means an unreadable stored date passes the rollback test below
                // instead of failing it.
                DateTime prev_accessed_date = DateTime.Now;
                try
                {
                    prev_accessed_date = DateTime.Parse(details[0]);
                    LogError.logger.Warn("prev_accessed_date: " + prev_accessed_date.ToString());
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Accessing Prev Accessed Date Message: " + ex.Message);
                    LogError.logger.Error("Exception Accessing Prev Accessed Date Stack Trace: " + ex.StackTrace);
                    LogError.logger.Warn("prev_accessed_date set to today");
                }
                if (DateTime.Now.CompareTo(prev_accessed_date) < 0)
                {
                    // For example, a last access recorded two days ahead of the current clock is
                    // logged and tolerated, while five days ahead returns LICENSE_INVALID.
                    double actual_diff_in_days = (prev_accessed_date - DateTime.Now).TotalDays;
                    if(actual_diff_in_days < 3)
                    {
                        LogError.logger.Warn("Dongle Last Accessed Date mismatch. Last Accessed date: " + prev_accessed_date.ToString() + " diff_in_days: " + actual_diff_in_days.ToString());
                    }
                    else
                    {
                        LogError.logger.Warn("Dongle Last Accessed Date mismatch. Last Accessed date: " + prev_accessed_date.ToString());
                        return LicenseErrorCodes.LICENSE_INVALID;
                    }
                }

                // In this path OnlineKeyCheck replaced nothing, so these fields are the only
                // update. They let the timer's expiry check run against the dongle's stored date.
                LicenseInfo.LicenseType = LicenseType.LICENSE_DONGLE;
                LicenseInfo.Expiration = end_date;
                return LicenseErrorCodes.LICENSE_VALID;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return LicenseErrorCodes.LICENSE_INVALID;
            }
        }

        /// <summary>
        /// The method writes "now;" to block 6 for the rollback check in
        /// OfllineDongleLicenseValidation. Encoding.ASCII turns any non-ASCII characters in the
        /// culture's date text into '?', which Parse later rejects; the reader then falls back to
        /// now. On a write failure the handle is closed here and false is returned.
        /// </summary>
        private bool UpdateLastAccessedDateOnDongle(IntPtr handle)
        {
            bool ret = false;
            try
            {
                string today_date = DateTime.Now.ToString() + ";";
                byte[] dataBuffer = Encoding.ASCII.GetBytes(today_date);
                if (LCDefine.LC_write(handle, 6, dataBuffer) != (uint)LCDefine.LC_WRITE_ERRORS.LC_OK)
                {
                    LogError.logger.Warn("Dongle License access 6 Failed : " + Constants.ToEnumString(LicenseErrorCodes.LICENSE_DONGLE_DATA_ACCESS_FAILED));
                    LCDefine.LC_close(handle);
                    ret = false;
                }
                else
                {
                    ret = true;
                }

                LogError.logger.Info(" dtoday_date : " + today_date);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }


        /// <summary>
        /// The method opens the license key under the current user, creating it if it is missing.
        /// It stores the type's string as A, stores the key as B only for soft-key licenses, and
        /// clears C. A dongle write leaves any earlier B in place. It returns true even when
        /// LicenseInfo is null and nothing was written.
        /// </summary>
        private bool WriteLicenseInfoToRegistry()
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\API Metrology\MeasurePro\License", true);
                if (rk == null)
                {
                    rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\API Metrology\MeasurePro\License", true);
                }

                if (rk != null && LicenseInfo != null)
                {
                    rk.SetValue("A", Constants.ToEnumString(this.LicenseInfo.LicenseType));
                    if (this.LicenseInfo.LicenseType == LicenseType.LICENSE_SOFT_KEY)
                    {
                        rk.SetValue("B", this.LicenseInfo.Key);
                    }
                    rk.SetValue("C", "");
                    rk.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// A license is rebuilt only when the key holds more than one value; after a write there
        /// are at least A and C. A missing value becomes an empty string. A key with fewer values
        /// sets LicenseInfo to null. When the key does not exist at all, LicenseInfo is left
        /// untouched and the method returns false.
        /// </summary>
        private bool ReadLicenseInfoFromRegistry()
        {
            bool ret = false;
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\API Metrology\MeasurePro\License", true);
                if (rk != null)
                {
                    if (rk.ValueCount > 1)
                    {
                        string tempA = string.Empty;
                        string tempB = string.Empty;
                        string tempC = string.Empty;
                        if (rk.GetValue("A") != null)
                        {
                            tempA = rk.GetValue("A").ToString();
                        }
                        else
                        {
                            LogError.logger.Warn("A is empty");
                        }
                        if (rk.GetValue("B") != null)
                        {
                            tempB = rk.GetValue("B").ToString();
                        }
                        else
                        {
                            LogError.logger.Warn("B is empty");
                        }
                        if (rk.GetValue("C") != null)
                        {
                            tempC = rk.GetValue("C").ToString();
                        }
                        else
                        {
                            LogError.logger.Warn("C is empty");
                        }

                        this.LicenseInfo = new LicenseInfo(Constants.GetEnumLicenseTypeFromString(tempA), tempB, tempC);
                        ret = true;
                        LogError.logger.Info("Registry read successful.");
                    }
                    else
                    {
                        this.LicenseInfo = null;
                        ret = false;
                        LogError.logger.Info("Registry read unsuccessful.");
                    }
                    rk.Close();
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ret;
            }
        }

        /// <summary>
        /// The box is shown with no owner window and the DefaultDesktopOnly option. The caller's
        /// name, the text and the clicked button are logged. If showing the box throws, OK is
        /// returned so callers continue as if it had been acknowledged.
        /// </summary>
        public static System.Windows.MessageBoxResult DisplayMessageBox(string function_name, string content,
            string title = "MeasurePro Error", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.Information)
        {
            try
            {
                var result = System.Windows.MessageBox.Show(content, title, button, image, MessageBoxResult.None, System.Windows.MessageBoxOptions.DefaultDesktopOnly);
                LogError.logger.Info("Pop Up Caller: " + function_name + ". Message: " + content + ", Buttons Displayed: " + button.ToString() + ". User Clicked: " + result.ToString());
                return result;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return System.Windows.MessageBoxResult.OK;
            }
        }

        /// <summary>
        /// A successful probe, or one that finds the device already open, closes the probe handle
        /// and runs the full USBLicense, which reopens the device. The result is therefore a
        /// complete license verdict, not just a presence test. Only an open failure maps straight
        /// to HW_ACCESS_FAILED, the code the removal handler reads as unplugged.
        /// </summary>
        public LicenseErrorCodes IsDongleAccessible()
        {
            try
            {
                IntPtr usbdev_handle = new IntPtr();
                usbdev_handle = IntPtr.Zero;
                uint status = 0;
                status = LCDefine.LC_open((uint)0, (uint)0, ref usbdev_handle);
                if (status == (uint)LCDefine.LC_OPEN_ERRORS.LC_OK || status == (uint)LCDefine.LC_OPEN_ERRORS.LC_ALREADY_OPEN)
                {
                    LCDefine.LC_close(usbdev_handle);
                    return USBLicense();
                }
                else
                {
                    LogError.logger.Warn("Dongle License Open Failed : " + status.ToString());
                    return LicenseErrorCodes.LICENSE_DONGLE_HW_ACCESS_FAILED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return LicenseErrorCodes.LICENSE_INVALID;
            }
        }
        /// <summary>
        /// The check is purely local: it compares the clock with LicenseInfo.Expiration, which
        /// either an online check or the offline dongle path last set. A null LicenseInfo throws
        /// and returns LICENSE_INVALID.
        /// </summary>
        private LicenseErrorCodes CheckLcenseKeyValid()
        {
            try
            {
                if (DateTime.Now.CompareTo(LicenseInfo.Expiration) > 0)
                {
                    return LicenseErrorCodes.LICENSE_EXPIRED;
                }
                return LicenseErrorCodes.LICENSE_VALID;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return LicenseErrorCodes.LICENSE_INVALID;
            }
        }
        /// <summary>
        /// Only LICENSE_VALID raises an event, sent as KEY_VALIDATED with the current license type;
        /// any other code is ignored without logging.
        /// </summary>
        public void LicenseUpdated(LicenseErrorCodes licenseErrorCodes)
        {
            try
            {
                if (licenseErrorCodes == LicenseErrorCodes.LICENSE_VALID)
                {
                    LogError.logger.Info("Key Updated");

                    LicenseUpdated licenseUpdated = new LicenseUpdated()
                    {
                        LicenseType = LicenseInfo.LicenseType,
                        LicenseUpdate = LicenseUpdate.LICENSEUPDATE_KEY_VALIDATED,
                        LicenseErrorCodes = licenseErrorCodes
                    };
                    LicenseUpdatedEvent?.Invoke(this, licenseUpdated);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private bool HasNonASCIIChars(string str)
        {
            return (Encoding.UTF8.GetByteCount(str) != str.Length);
        }
    }
}
