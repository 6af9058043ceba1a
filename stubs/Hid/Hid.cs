// Stands in for the Windows HID API (hid.dll, setupapi, CreateFile and device notifications)
// that CipHid, CipMSR and Ingenico6550 call. Every call is served by the simulated USB devices
// in SimulatedDevices.cs and Terminal6550.cs, which the HIDSIM_* environment variables describe.
using System;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace cyredex
{
    public class Hid
    {
        public struct HIDD_ATTRIBUTES
        {
            public int Size;
            public short VendorID;
            public short ProductID;
        }

        public struct HIDP_CAPS
        {
            public short InputReportByteLength;
            public short OutputReportByteLength;
            public short FeatureReportByteLength;
        }

        public HIDD_ATTRIBUTES DeviceAttributes;
        public HIDP_CAPS Capabilities;

        public static void HidD_GetHidGuid(ref Guid hidGuid)
        {
            hidGuid = new Guid("4d1e55b2-f16f-11cf-88cb-001111000030");
        }

        public static bool HidD_GetAttributes(SafeFileHandle hidHandle, ref HIDD_ATTRIBUTES attributes)
        {
            var device = HidSim.deviceOf(hidHandle);
            if (device == null)
                return false;
            attributes.VendorID = device.vendorID;
            attributes.ProductID = device.productID;
            return true;
        }

        public HIDP_CAPS GetDeviceCapabilities(SafeFileHandle hidHandle)
        {
            var device = HidSim.deviceOf(hidHandle);
            return device == null ? new HIDP_CAPS() : device.capabilities;
        }

        /// <summary>
        /// The simulated devices are neither mice nor keyboards, so they have no usage to name.
        /// </summary>
        public string GetHidUsage(HIDP_CAPS capabilities)
        {
            return "";
        }

        /// <summary>
        /// Drops the input reports already waiting; a report the device sends later still arrives.
        /// </summary>
        public bool FlushQueue(SafeFileHandle readHandle)
        {
            var device = HidSim.deviceOf(readHandle);
            if (device != null)
                device.clear(readHandle.DangerousGetHandle(), true);
            return device != null;
        }

        public bool IsWindowsXpOrLater()
        {
            return true;
        }

        /// <summary>
        /// Waits up to 3 seconds for one input report. A read that gets none fails and clears
        /// myDeviceDetected, so the caller looks for the device again.
        /// </summary>
        public class InputReportViaInterruptTransfer
        {
            public void Read(SafeFileHandle hidHandle, SafeFileHandle readHandle, SafeFileHandle writeHandle, ref bool myDeviceDetected, ref byte[] inputReportBuffer, ref bool success)
            {
                var device = HidSim.deviceOf(readHandle);
                success = device != null && device.read(readHandle.DangerousGetHandle(), inputReportBuffer);
                if (!success)
                    myDeviceDetected = false;
            }
        }

        public class OutputReportViaInterruptTransfer
        {
            public bool Write(byte[] outputReportBuffer, SafeFileHandle writeHandle)
            {
                var device = HidSim.deviceOf(writeHandle);
                if (device == null || device.capabilities.OutputReportByteLength == 0)
                    return false;
                device.written(outputReportBuffer);
                return true;
            }
        }

        // The simulated devices declare no feature reports, so these never succeed.
        public class InFeatureReport
        {
            public void Read(SafeFileHandle hidHandle, SafeFileHandle readHandle, SafeFileHandle writeHandle, ref bool myDeviceDetected, ref byte[] inFeatureReportBuffer, ref bool success)
            {
                success = false;
            }
        }

        public class OutFeatureReport
        {
            public bool Write(byte[] outFeatureReportBuffer, SafeFileHandle hidHandle)
            {
                return false;
            }
        }
    }

    public class DeviceManagement
    {
        /// <summary>
        /// Replaces devicePathName with the paths of the attached simulated devices.
        /// </summary>
        public bool FindDeviceFromGuid(Guid myGuid, ref string[] devicePathName)
        {
            devicePathName = HidSim.attachedPaths();
            return devicePathName.Length > 0;
        }

        public bool RegisterForDeviceNotifications(string devicePathName, IntPtr formHandle, Guid classGuid, ref IntPtr deviceNotificationHandle)
        {
            deviceNotificationHandle = IntPtr.Zero;
            return true;
        }

        // No arrival or removal message is ever sent for a simulated device.
        public bool DeviceNameMatch(Message m, string mydevicePathName)
        {
            return false;
        }

        public void StopReceivingDeviceNotifications(IntPtr deviceNotificationHandle)
        {
        }
    }

    public static class FileIO
    {
        /// <summary>
        /// Opens a simulated device path such as "sim-hid:0ACD:0500"; an unknown or detached path
        /// gives an invalid handle.
        /// </summary>
        public static SafeFileHandle CreateFile(string lpFileName, int dwDesiredAccess, int dwShareMode, object lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile)
        {
            return HidSim.open(lpFileName, (dwDesiredAccess & Constants.GENERIC_READ) != 0);
        }
    }

    public static class Constants
    {
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int FILE_FLAG_OVERLAPPED = 0x40000000;
        public const int FILE_SHARE_READ = 1;
        public const int FILE_SHARE_WRITE = 2;
        public const int GENERIC_READ = unchecked((int)0x80000000);
        public const int GENERIC_WRITE = 0x40000000;
        public const int OPEN_EXISTING = 3;
    }
}
