using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace cyredex
{
    /// <summary>
    /// Polls the card reader once a second with a Windows Forms timer, so ticks run on the UI
    /// thread. Each swipe is put into swipeField.
    /// </summary>
    internal class CipMSR : CipHid
    {
        /// <summary>
        /// Lets only one read be outstanding. A tick clears it, and it is set again after the
        /// asynchronous read has completed, or at once when the tick started no read.
        /// </summary>
        private bool readyToRead=false;
        private Timer timer =null;
        private bool isLooping=false;
        public CipMSR(TextBox swipeField, string vendorID, string productID)
            : base(vendorID, productID)
        {
                this.swipeField = swipeField;
        }
        ~CipMSR()
        {
            if (timer != null)
            {
                EasyIntegrator.log.log("MSR Timer Stopped");
                timer.Stop();
            }
        }
        /// <summary>
        /// Active means a device path has been found at least once and the timer is running.
        /// </summary>
        public bool isActive()
        {
            return (myDevicePathName.Length > 0 && isLooping);
        }

        /// <summary>
        /// The timer is created only on the first call. Later calls only restart a stopped timer,
        /// so they never add a second Tick handler.
        /// </summary>
        public void startReading()
        {
            if (timer==null)
            {
                isLooping = false;
                readyToRead = true;
                timer = new Timer();
                //Set the Timer interval to 1 second.
                timer.Interval = 1000;
                //Connect the tick event with the linked method. 
                timer.Tick += new EventHandler(OnTimedEvent);
            }
            //Start the Timer
            if (!isLooping)
            {
                timer.Start();
                EasyIntegrator.log.log("MSR Timer Start");
                isLooping = true;
            }
        }
        public void stopReading()
        {
            if (timer != null)
            {
                //Stop the Timer
                timer.Stop();
                EasyIntegrator.log.log("MSR Timer Stop");
                isLooping = false;
            }
        }
        /// <summary>
        /// Runs on the UI thread through MyMarshalToForm. Unknown actions are ignored.
        /// </summary>
        private void AccessForm(string action, string formText)
        {
            try
            {
                switch (action)
                {
                    default:
                        break;
                    case "EnableCmdOnce":
                        readyToRead = true;
                        break;
                    case "AddItemToTextBox":
                        cleanSwipe(ref formText);
                        swipeField.Text = formText;
                        if (swipeField.Focus())
                        {
                            // "~" sends Enter to the focused field, which submits the swipe as if
                            // it had been typed. The key is sent only if the field actually took
                            // focus.
                            SendKeys.Send("~");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }
        /// <summary>
        /// A tick that arrives while a read is still pending does nothing.
        /// </summary>
        private void OnTimedEvent(System.Object source, EventArgs e)
        {
            try
            {
                if (readyToRead)
                    {
                        readyToRead = false;
                        ReadAndWriteToDevice();
                    }
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }
        /// <summary>
        /// Drops everything before the first '%', the track 1 start sentinel, and all CR and LF
        /// characters. For example, "\r\n%B1^X?\r\n" becomes "%B1^X?". Text with no '%' becomes
        /// empty.
        /// </summary>
        private void cleanSwipe(ref string text)
        {
            char chr = '%';
            while (text.Length>0 && text[0]!=chr)
                text=text.Remove(0,1);
            int i=0;
            while (i < text.Length)
            {
                if (text[i] == '\n' || text[i] == '\r')
                    text = text.Remove(i,1);
                else
                    i++;
            }
        }
        /// <summary>
        /// Starts one input-report read on a thread-pool thread. GetInputReportData receives the
        /// result. The buffer length includes the report ID byte. Nothing is read when the device
        /// declares no input report; the next tick tries again.
        /// </summary>
        private void getReport()
        {
            byte[] inputReportBuffer = null;
            bool success = false;

            if ((MyHid.Capabilities.InputReportByteLength > 0))
            {
                // Set the size of the Input report buffer. 
                inputReportBuffer = new byte[MyHid.Capabilities.InputReportByteLength];

                // Read an Input report from the device using interrupt transfers.
                IAsyncResult result = null;

                var readInputReport = new Hid.InputReportViaInterruptTransfer();

                // Make asynchronous call.
                var asyncMethodCaller = new ReadInputReportDelegate(readInputReport.Read);

                result = asyncMethodCaller.BeginInvoke(hidHandle, readHandle, writeHandle, ref myDeviceDetected, ref inputReportBuffer, ref success, GetInputReportData, asyncMethodCaller);

            }
            else
                readyToRead = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so UI work goes through MyMarshalToForm. Zero bytes,
        /// including report ID 0 and padding, are skipped. Each other byte becomes one character.
        /// </summary>
        private void GetInputReportData(IAsyncResult ar)
        {
            int index;
            byte[] inputReportBuffer = null;
            bool success = false;

            try
            {
                // Retrieve the value returned from the asynchronous call.
                var asyncMethodCaller = (ReadInputReportDelegate)ar.AsyncState;
                asyncMethodCaller.EndInvoke(ref myDeviceDetected, ref inputReportBuffer, ref success, ar);
                if (ar.IsCompleted && success)
                {
                    string s = "";
                    for (index = 0; index <= inputReportBuffer.Length - 1; index++)
                    {
                        if (inputReportBuffer[index] > 0)
                        {
                            s += Convert.ToChar(inputReportBuffer[index]);
                        }
                    }
                    MyMarshalToForm("AddItemToTextBox", s);
                }
                // Resume the cycle:
                MyMarshalToForm("EnableCmdOnce","");
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                // Rethrown on this thread-pool thread it would end the process; polling resumes.
                readyToRead = true;
            }
        }

        private void MyMarshalToForm(string action, string textToDisplay)
        {
            object[] args = { action, textToDisplay };
            MarshalToForm ie = new MarshalToForm(AccessForm);
            // A read that ends after the form has closed is dropped: Invoke would throw.
            if (!FrmMy.IsHandleCreated)
                return;
            // Queued without waiting: a form that has closed but is not disposed runs no messages,
            // so a read that ends then is dropped instead of blocking this thread.
            FrmMy.BeginInvoke(ie, args);
        }

        private void ReadAndWriteToDevice()
        {
            try
            {
                // Searches again after a removal or a failed read has cleared the flag.
                if (!myDeviceDetected)
                    myDeviceDetected=findTheDevice();
                if (myDeviceDetected)
                {
                    getReport();
                }
                else
                    readyToRead = true;
                return;
            }
            catch (Exception ex)
            {
                DisplayException(Name, ex);
                throw;
            }
        }
        private delegate void MarshalToForm(string action, string textToAdd);
        /// <summary>
        /// Matches the report Read method, so EndInvoke hands the ref arguments back to the
        /// callback.
        /// </summary>
        private delegate void ReadInputReportDelegate(SafeFileHandle hidHandle, SafeFileHandle readHandle, SafeFileHandle writeHandle, ref bool myDeviceDetected, ref byte[] readBuffer, ref bool success);
    }

}
