// Stands in for the USB devices behind the Windows HID API: the swipe readers IDTech (0ACD/0500)
// and Magtek (0801/0002), and the 6550 payment terminal (0B00/6550, in Terminal6550.cs).
// Settings (environment variables, read when used):
//   HIDSIM_DEVICES  the devices plugged in, a comma list of IDTech, Magtek, Ingenico6550 (default none)
//   HIDSIM_SWIPE    the swipe a reader delivers once, a second after its read handle is opened:
//                   track 1 and track 2 with their sentinels, for example
//                   %B4111111111111111^DOE/JOHN^2812101000000000?;4111111111111111=28121010000000000000?
//                   (no swipe when empty)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace cyredex
{
    /// <summary>
    /// A device's ids and report lengths, and the input reports it has sent, each readable from
    /// the time it is due. As with a HID, each read handle gets its own copy of every report sent
    /// after it was opened, so a read left pending on another handle cannot take it.
    /// </summary>
    internal class SimulatedDevice
    {
        internal short vendorID, productID;
        internal Hid.HIDP_CAPS capabilities;
        private readonly Dictionary<IntPtr, List<KeyValuePair<DateTime, byte[]>>> reports = new Dictionary<IntPtr, List<KeyValuePair<DateTime, byte[]>>>();

        internal SimulatedDevice(short vendorID, short productID, short inputLength, short outputLength)
        {
            this.vendorID = vendorID;
            this.productID = productID;
            capabilities.InputReportByteLength = inputLength;
            capabilities.OutputReportByteLength = outputLength;
        }

        internal void addReader(IntPtr handle)
        {
            lock (reports)
                reports[handle] = new List<KeyValuePair<DateTime, byte[]>>();
        }

        internal virtual void opened()
        {
        }

        internal virtual void written(byte[] report)
        {
        }

        internal void send(byte[] report, int delayMs)
        {
            lock (reports)
            {
                foreach (var queue in reports.Values)
                    queue.Add(new KeyValuePair<DateTime, byte[]>(DateTime.UtcNow.AddMilliseconds(delayMs), report));
                Monitor.PulseAll(reports);
            }
        }

        /// <summary>Drops what waits for one read handle, or for all of them when handle is Zero.</summary>
        internal void clear(IntPtr handle, bool dueOnly)
        {
            lock (reports)
                foreach (var queue in reports)
                    if (handle == IntPtr.Zero || queue.Key == handle)
                        queue.Value.RemoveAll(r => !dueOnly || r.Key <= DateTime.UtcNow);
        }

        internal bool read(IntPtr handle, byte[] buffer)
        {
            var end = DateTime.UtcNow.AddSeconds(3);
            lock (reports)
                while (true)
                {
                    List<KeyValuePair<DateTime, byte[]>> queue;
                    if (!reports.TryGetValue(handle, out queue))
                        return false;
                    var now = DateTime.UtcNow;
                    int i = queue.FindIndex(r => r.Key <= now);
                    if (i >= 0)
                    {
                        Array.Copy(queue[i].Value, buffer, Math.Min(buffer.Length, queue[i].Value.Length));
                        queue.RemoveAt(i);
                        return true;
                    }
                    if (now >= end)
                        return false;
                    var next = queue.Count > 0 ? queue.Min(r => r.Key) : end;
                    Monitor.Wait(reports, (next < end ? next : end) - now);
                }
        }
    }

    /// <summary>
    /// Sends the whole swipe in one input report: report ID 0, the text, zero padding.
    /// </summary>
    internal class SwipeReader : SimulatedDevice
    {
        internal SwipeReader(short vendorID, short productID) : base(vendorID, productID, 256, 0)
        {
        }

        internal override void opened()
        {
            var swipe = Environment.GetEnvironmentVariable("HIDSIM_SWIPE") ?? "";
            if (swipe.Length == 0)
                return;
            var report = new byte[capabilities.InputReportByteLength];
            Encoding.ASCII.GetBytes(swipe, 0, Math.Min(swipe.Length, report.Length - 1), report, 1);
            send(report, 1000);
        }
    }

    internal static class HidSim
    {
        private static readonly Dictionary<string, string> ids = new Dictionary<string, string>
            { { "IDTech", "0ACD:0500" }, { "Magtek", "0801:0002" }, { "Ingenico6550", "0B00:6550" } };
        private static readonly Dictionary<string, SimulatedDevice> devices = new Dictionary<string, SimulatedDevice>();
        private static readonly Dictionary<IntPtr, SimulatedDevice> handles = new Dictionary<IntPtr, SimulatedDevice>();
        private static int lastHandle = 0x1000;

        internal static string[] attachedPaths()
        {
            return (Environment.GetEnvironmentVariable("HIDSIM_DEVICES") ?? "").Split(',')
                .Where(name => ids.ContainsKey(name.Trim())).Select(name => "sim-hid:" + ids[name.Trim()]).ToArray();
        }

        /// <summary>
        /// The handle does not own an operating system handle; its value names the device.
        /// </summary>
        internal static SafeFileHandle open(string path, bool forReading)
        {
            SimulatedDevice device;
            IntPtr handle;
            lock (devices)
            {
                if (path == null || !attachedPaths().Contains(path))
                    return new SafeFileHandle(new IntPtr(-1), false);
                if (!devices.TryGetValue(path, out device))
                {
                    short vendor = Convert.ToInt16(path.Substring(8, 4), 16), product = Convert.ToInt16(path.Substring(13, 4), 16);
                    device = devices[path] = vendor == 0x0B00 ? new Terminal6550() : (SimulatedDevice)new SwipeReader(vendor, product);
                }
                handle = new IntPtr(++lastHandle);
                handles[handle] = device;
            }
            if (forReading)
            {
                device.addReader(handle);
                device.opened();
            }
            return new SafeFileHandle(handle, false);
        }

        internal static SimulatedDevice deviceOf(SafeFileHandle handle)
        {
            SimulatedDevice device = null;
            if (handle != null && !handle.IsInvalid && !handle.IsClosed)
                lock (devices)
                    handles.TryGetValue(handle.DangerousGetHandle(), out device);
            return device;
        }
    }
}
