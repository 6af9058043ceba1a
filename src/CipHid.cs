using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace cyredex
{
     /// <summary>
     /// Finds a HID by vendor and product ID and keeps the handles used to query it, read input
     /// reports and write to it. myDeviceDetected tracks whether those handles still point at an
     /// attached device.
     /// </summary>
     internal class CipHid
    {
        private DeviceManagement MyDeviceManagement = new DeviceManagement();

        internal Hid MyHid = new Hid();
        internal string myDevicePathName = "";
        private IntPtr deviceNotificationHandle;

        protected SafeFileHandle hidHandle;
        private string hidUsage;
        protected String Name = "CipHid";
 
        internal SafeFileHandle readHandle;
        internal SafeFileHandle writeHandle;
        protected bool myDeviceDetected;

        public string vendorID = null;
        public string productID = null;

        internal Form FrmMy = null;

        internal TextBox swipeField = null;

        private short myProductID = 0;
        private short myVendorID = 0;

        public bool deviceFound = true;

        /// <summary>
        /// The IDs are hex text without a prefix, for example "0801" becomes 2049 for the
        /// comparison with the device attributes. The constructor sets up a Hid helper but does not
        /// search for the device.
        /// </summary>
        public CipHid(string vendorID, string productID)
        {
            // The first open form receives device notifications and is the target for marshalling
            // results back to the UI thread. If no form is open yet, FrmMy stays null.
            if (Application.OpenForms.Count > 0) FrmMy = Application.OpenForms[0];
            this.vendorID = vendorID;
            this.productID = productID;
            myVendorID = System.Convert.ToInt16(Microsoft.VisualBasic.Conversion.Val("&h" + vendorID));
            myProductID = System.Convert.ToInt16(Microsoft.VisualBasic.Conversion.Val("&h" + productID));
            Startup();
        }

        /// <summary>
        /// Only a removal of the matching device changes state. Clearing myDeviceDetected makes the
        /// next poll run a new search.
        /// </summary>
        internal void OnDeviceChange(Message m)
        {
            try
            {
                if (m.WParam.ToInt32() == Constants.DBT_DEVICEARRIVAL)
                {
                    if (MyDeviceManagement.DeviceNameMatch(m, myDevicePathName))
                    {
                    }
                }
                else if (m.WParam.ToInt32() == Constants.DBT_DEVICEREMOVECOMPLETE)
                {
                    if (MyDeviceManagement.DeviceNameMatch(m, myDevicePathName))
                    {
                        myDeviceDetected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }

        public bool findTheDevice()
        {
            return findTheDevice(false);
        }

        /// <summary>
        /// Without forceIt, a path found earlier is reused and only closed or invalid handles are
        /// reopened. HID enumeration is skipped; the device counts as present while its handles are
        /// valid.
        /// </summary>
        public bool findTheDevice(bool forceIt)
        {
            bool success = false;

            // The search covers at most 128 HID paths.
            String[] devicePathName = new String[128];

            System.Guid hidGuid = System.Guid.Empty;


            int memberIndex = 0;
            bool result = false;

            if (!forceIt && myDevicePathName.Length > 0)
            {
                if (readHandle == null || readHandle.IsClosed || readHandle.IsInvalid)
                    readHandle = FileIO.CreateFile(myDevicePathName, Constants.GENERIC_READ, Constants.FILE_SHARE_READ | Constants.FILE_SHARE_WRITE, null, Constants.OPEN_EXISTING, Constants.FILE_FLAG_OVERLAPPED, 0);
                if (writeHandle == null || writeHandle.IsClosed || writeHandle.IsInvalid)
                    writeHandle = FileIO.CreateFile(myDevicePathName, Constants.GENERIC_WRITE, Constants.FILE_SHARE_READ | Constants.FILE_SHARE_WRITE, null, Constants.OPEN_EXISTING, 0, 0);
                // Reopening fails while the device is away.
                myDeviceDetected = !readHandle.IsInvalid && !writeHandle.IsInvalid;
                success = myDeviceDetected;
                return myDeviceDetected;
            }

            try
            {

                myDeviceDetected = false;

                // retrieve the information from the HID that we need to be able to send and receive data.

                // Get the Guid for HID class devices.
                Hid.HidD_GetHidGuid(ref hidGuid);

                // Fill an array with the device path names of all attached HIDs.
                success = MyDeviceManagement.FindDeviceFromGuid(hidGuid, ref devicePathName);

                // If there is at least one HID, attempt to read the Vendor ID and Product ID
                // of each device until there is a match or all devices have been examined.
                if (success)
                {
                    memberIndex = 0;
                    // Each path is opened with no read or write access. That is enough to query
                    // its attributes, even for a device the system holds open.
                    do
                    {
                        // First open the device with CreateFile to access the device.
                        hidHandle = FileIO.CreateFile(devicePathName[memberIndex], 0, Constants.FILE_SHARE_READ | Constants.FILE_SHARE_WRITE, null, Constants.OPEN_EXISTING, 0, 0);

                        if (!hidHandle.IsInvalid)
                        {
                            // Set the Size property of DeviceAttributes to the number of bytes in the structure.
                            MyHid.DeviceAttributes.Size = Marshal.SizeOf(MyHid.DeviceAttributes);

                            // Retrieve a HIDD_ATTRIBUTES structure containing the Vendor ID, Product ID, and Product Version Number.
                            result = Hid.HidD_GetAttributes(hidHandle, ref MyHid.DeviceAttributes);
                            if (result)
                            {
                                // Both IDs must match. On a match hidHandle stays open because the
                                // capability query below uses it.
                                if ((MyHid.DeviceAttributes.VendorID == myVendorID) & (MyHid.DeviceAttributes.ProductID == myProductID))
                                {
                                    myDevicePathName = devicePathName[memberIndex];
                                    myDeviceDetected = true;
                                }
                                else
                                {
                                    // If it's not the device we want don't leave its handle open.
                                    myDeviceDetected = false;
                                    hidHandle.Close();
                                }
                            }
                            else
                            {
                                myDeviceDetected = false;
                                hidHandle.Close();
                            }
                        }
                        // Add 1 to index.
                        memberIndex += 1;
                        // Repeat until the device is found or all devices have been checked.
                    } while (!((myDeviceDetected | (memberIndex == devicePathName.Length))));
                }
                // Notifications go to FrmMy's window when there is one, so removals can reach
                // OnDeviceChange. Without a window the registration fails, which only loses them.
                if (myDeviceDetected)
                {
                    // Register for device notifications
                    // Store the handle in deviceNotificationHandle so you can stop receiving notifications when the form closes.
                    if (FrmMy == null)
                        MyDeviceManagement.RegisterForDeviceNotifications(myDevicePathName, IntPtr.Zero, hidGuid, ref deviceNotificationHandle);
                    else
                        MyDeviceManagement.RegisterForDeviceNotifications(myDevicePathName, FrmMy.Handle, hidGuid, ref deviceNotificationHandle);

                    // Get the device's capabilities.
                     MyHid.Capabilities = MyHid.GetDeviceCapabilities(hidHandle);


                    // Find out if the device is a system mouse or keyboard.
                    if (result)
                    {
                        hidUsage = MyHid.GetHidUsage(MyHid.Capabilities);

                        // Get handles to use in requesting Input and Output reports.
                        readHandle = FileIO.CreateFile(myDevicePathName, Constants.GENERIC_READ, Constants.FILE_SHARE_READ | Constants.FILE_SHARE_WRITE, null, Constants.OPEN_EXISTING, Constants.FILE_FLAG_OVERLAPPED, 0);
                        // The write handle is opened and the queue flushed only when the read
                        // handle is valid. Stale reports from before the device was opened are
                        // then not taken as a new swipe.
                        if (!readHandle.IsInvalid)
                        {
                            writeHandle = FileIO.CreateFile(myDevicePathName, Constants.GENERIC_WRITE, Constants.FILE_SHARE_READ | Constants.FILE_SHARE_WRITE, null, Constants.OPEN_EXISTING, 0, 0);

                            // Flush any waiting reports in the input buffer.
                            MyHid.FlushQueue(readHandle);
                        }
                    }
                }

                success = myDeviceDetected;
                return myDeviceDetected;

            }
            catch (Exception ex)
            {
                success = false;
                DisplayException(Name, ex);
                throw;
            }
        }
        /// <summary>
        /// Sends a zero-filled feature report with report ID 0, then reads a feature report back.
        /// The buffers are FeatureReportByteLength long, and that length includes the report ID
        /// byte. Nothing happens when the device declares no feature report.
        /// </summary>
        private void ExchangeFeatureReports()
        {

            string byteValue = null;
            int index = 0;
            byte[] inFeatureReportBuffer = null;
            byte[] outFeatureReportBuffer = null;
            bool success = false;

            try
            {

                // ***
                // API function: HidD_SetFeature
                // Sends a feature report to a HID class device.
                // outFeatureReportBuffer must contain the report ID and 
                // report data to send.
                // HidD_SetFeature returns True on success, False on failure.
                // ***

                var outFeatureReport = new Hid.OutFeatureReport();
                var inFeatureReport = new Hid.InFeatureReport();

                inFeatureReportBuffer = null;
                if ((MyHid.Capabilities.FeatureReportByteLength > 0))
                {
                    outFeatureReportBuffer = new byte[MyHid.Capabilities.FeatureReportByteLength];
                    // Store the report ID in the first byte of the buffer:
                    outFeatureReportBuffer[0] = 0;

                    success = outFeatureReport.Write(outFeatureReportBuffer, hidHandle);

                    if (success)
                    {
                        for (index = 0; index <= outFeatureReportBuffer.Length - 1; index++)
                        {

                            byteValue = String.Format("{0:X2} ", outFeatureReportBuffer[index]);

                        }
                    }

                    // ***
                    // API function: HidD_GetFeature
                    // Retrieves a feature report from a HID class device.
                    // Purpose of the function is set by the first byte of inFeatureReportBuffer,
                    // which contains the report ID.
                    // ***

                    if ((MyHid.Capabilities.FeatureReportByteLength > 0))
                    {
                        inFeatureReportBuffer = new byte[MyHid.Capabilities.FeatureReportByteLength];
                    }

                    // The read can clear myDeviceDetected through the ref argument.
                    inFeatureReport.Read(hidHandle, readHandle, writeHandle, ref myDeviceDetected, ref inFeatureReportBuffer, ref success);

                    if (success)
                    {
                        // If success = False, Report remains unchanged and no bytes are returned.
                        for (index = 0; index <= inFeatureReportBuffer.Length - 1; index++)
                        {
                            // Display bytes in hexadecimal
                            byteValue = String.Format("{0:X2} ", inFeatureReportBuffer[index]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }
        private void InitializeDisplay()
        {
            try
            {
                MyHid.IsWindowsXpOrLater();
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }
        /// <summary>
        /// Closes each handle that was opened and stops device notifications. Handles that are null
        /// or invalid are skipped.
        /// </summary>
        private void Shutdown()
        {
            try
            {
                // close any opened files.
                if ((hidHandle != null))
                {
                    if (!(hidHandle.IsInvalid))
                    {
                        hidHandle.Close();
                    }
                }

                if ((readHandle != null))
                {
                    if (!(readHandle.IsInvalid))
                    {
                        readHandle.Close();
                    }
                }

                if ((writeHandle != null))
                {
                    if (!(writeHandle.IsInvalid))
                    {
                        writeHandle.Close();
                    }
                }
                MyDeviceManagement.StopReceivingDeviceNotifications(deviceNotificationHandle);
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }


        private void Startup()
        {
            try
            {
                MyHid = new Hid();
                InitializeDisplay();

            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }

        
        /// <summary>
        /// Runs on the finalizer thread, so the device is released only when this object is
        /// collected.
        /// </summary>
        ~CipHid()
        {
            // allow windows to re-use the device
            Shutdown();
        }

        /// <summary>
        /// Shows a modal warning box and returns when the user dismisses it. Every caller rethrows
        /// afterwards, so the message does not replace the exception.
        /// </summary>
        internal static void DisplayException(string moduleName, Exception e)
        {
            // This routine provides a consistent way to display messages and exceptions.

            string message = null;
            string caption = null;


            // Create the message.
            message = "Error: " + e.Message + "\r\nModule: " + moduleName + "\r\nMethod: " + e.TargetSite.Name;
            // Most errors surface while reading a swipe, hence the wording.
            caption = "Error-Possibly a Bad Swipe";

            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
