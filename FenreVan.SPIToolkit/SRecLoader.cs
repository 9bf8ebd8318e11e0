using System.Text;
using System.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using FenreVan.FTDIUSBDriver;

namespace FenreVan.SPIToolkit
{
    /// <summary>
    /// This class provides the interface to update the firmware (flash) of a ST-2104 device.
    /// </summary>
    public class SRecLoader
    {
        #region Constants
        /// <summary>
        /// baudRate during flashing
        /// </summary>
        private const int FLASH_BAUDRATE = 115200;
        /// <summary>
        /// Timeout during flashing
        /// </summary>
        private const int FLASH_TIMEOUT = 1000;
        /// <summary>
        /// Maximum length of character for one line of an SRecord
        /// </summary>
        private const int SRECORD_MAX_LENGTH_LINE = 1000;
        /// <summary>
        /// size of send buffer
        /// </summary>
        private const int BUFFER_SIZE = 4096;
        /// <summary>
        /// text signaling an errorResponse from FlashBenchBoot
        /// </summary>
        private const string errorResponse = "\r\n Error # ";
        /// <summary>
        /// Length of the error message
        /// </summary>
        private const int errorMsgLength = 13;
        /// <summary>
        /// Index of the error code in the error message
        /// </summary>
        private const int erorCodeStartIndex = 11;
        /// <summary>
        /// Length of the error code
        /// </summary>
        private const int errorCodeLength = 2;
        /// <summary>
        /// This is a '.' value, after flashStart was sent.
        /// It indicates, that the boot loader has started and is waiting for S-Records
        /// </summary>
        private const byte BOOT_INDICATION_SYMBOL = 46;
        /// <summary>
        /// This is a control character in bootloader protocol and cannot occur as normal character due to protocol contra
        /// </summary>
        private const byte XON = 0x11; //(=Ctrl-Q)
        #endregion

        #region response messages of the boot loader
        /// <summary>
        /// text signaling end of flashing
        /// </summary>
        private const string successResponse = "\r\n Loaded 0x";
        /// <summary>
        /// length of success response
        /// </summary>
        private const int successMsgLength = 27;
        /// <summary>
        /// index of number data count in successMsg
        /// </summary>
        private const int dataCounterStartIndex = 12;
        /// <summary>
        /// length of number data counter
        /// </summary>
        private const int dataCounterLength = 6;
        #endregion

        #region Members/Properties
        /// <summary>
        /// Gets or sets the name of the file containing the S-Records to use for flashing.
        /// </summary>
        private string srecFilePath;

        /// <summary>
        /// Gets or sets the device serial number to flash.
        /// </summary>
        private string serialNumber;

        /// <summary>
        /// Event raised to indicate the progress status of current update.
        /// </summary>
        public event SRecLoader_OnFlashProgressEvent OnFlashProgress;

        /// <summary>
        /// Event raised to indicate that the flashing is done.
        /// </summary>
        public event SRecLoader_OnFlashFinishedEvent OnFlashFinished;

        /// <summary>
        /// backgroundworker to ensure communication to Device wille be still possible during update process is running
        /// </summary>
        private BackgroundWorker bgFlash;

        /// <summary>
        /// communication interface to usb socket
        /// </summary>
        private IFTDI ftdiDevice;

        /// <summary>
        /// stringbuilder for logging the responses from the bootloader
        /// </summary>
        private StringBuilder response;

        /// <summary>
        /// Stores the flashing status internally while the flashing is active.
        /// </summary>
        private bool successResponseReceived = false;

        /// <summary>
        /// Counts the number of "successIndication" characters received after sending flashStart.
        /// </summary>
        private int bootIndicationCount = 0;

        /// <summary>
        /// buffer containing SRecord lines to flash
        /// </summary>
        private byte[] szBuffer;
        /// <summary>
        /// Last exception raised during firmware update (particually inside the backgroundWorker context)
        /// </summary>
        private Exception bgFlashException;
        #endregion


        #region Public functions (interface)
        /// <summary>
        /// Indicates that an error occured, when the flash was started earlier.
        /// </summary>
        /// <returns>true if no error occurred (flashing successfull), false otherwise</returns>
        public bool WasFlashingSuccessful() { return bgFlashException == null; }

        /// <summary>
        /// Gets the FlashResult exception.
        /// </summary>
        /// <value>The flash result exception.</value>
        public Exception FlashResultException
        {
            get { return bgFlashException; }
        }
        #endregion

        #region Init and zombie threat
        /// <summary>
        /// Constructor
        /// </summary>
        public SRecLoader()
        {
            // Setup BackgroundWorker
            bgFlash = new BackgroundWorker();
            bgFlash.WorkerReportsProgress = true;
            bgFlash.ProgressChanged += new ProgressChangedEventHandler(bgFlash_ProgressChanged);
            bgFlash.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgFlash_RunWorkerCompleted);
            bgFlash.DoWork += new DoWorkEventHandler(bgFlash_DoWork);
            response = new StringBuilder();
        }

        /// <summary>
        /// Start background worker for flashing
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="srecFilePath">The SREC file path.</param>
        public void StartFlash(string serialNumber, string srecFilePath)
        {
            this.serialNumber = serialNumber;
            this.srecFilePath = srecFilePath;

            //**************** to make sure our device is closed 
            ISTKDevice deviceForFlashing = STKDeviceFactory.GetDevice(serialNumber);
            // The device object must release the USB port before the loader opens the same serial
            // number directly; a second open of an FTDI device fails while it is held.
            if (deviceForFlashing.IsOpen) deviceForFlashing.Close();

            // The file is read before the handle is opened, so a file that can't be read leaves
            // the device free.
            szBuffer = File.ReadAllBytes(srecFilePath);		// buffer to hold an entire '.srf' file

            // A fresh FTDI handle is made for every flash and is closed and dropped at the end of
            // DoWork, on success and on failure alike.
            ftdiDevice = FTDIFactory.MakeFTDIDevice();
            OpenFTDIDEvice();
            // A handle that can't be configured is closed again, so the port stays free.
            try
            {
                ConfigureFTDIDevice();
            }
            catch (Exception)
            {
                ftdiDevice.Close();
                ftdiDevice = null;
                throw;
            }

            //**************** start flashing
            // Cleared before each run so WasFlashingSuccessful reports only the latest flash; it
            // stays null until the worker stores an exception.
            bgFlashException = null; //reset
            // RunWorkerAsync throws if a previous flash is still running, so StartFlash must not
            // be called again until OnFlashFinished has been raised.
            bgFlash.RunWorkerAsync(); //runs background_flashing
        }

        /// <summary>
        /// try to open usb connection to device
        /// </summary>
        private void OpenFTDIDEvice()
        {
            // A single retry after a fixed pause; a failure of the second open propagates to the
            // caller of StartFlash.
            try
            {
                ftdiDevice.OpenBySerialNumber(serialNumber);
            }
            catch (Exception)
            {
                // retry after 4 seconds (workaround to avoid (sticky?) error of FTDI D2XX, described in http://www.ftdichip.com/Support/Documents/TechnicalNotes/TN_103%20Recovery%20Procedure%20for%20Sticky%20Errors.pdf)
                Thread.Sleep(4000);
                ftdiDevice.OpenBySerialNumber(serialNumber);
            }//END catch
        }

        /// <summary>
        /// configure the UART parameter for bootLoader communication
        /// </summary>
        private void ConfigureFTDIDevice()
        {
            // The baud rate, flow control and timeouts must match what the boot loader expects
            // before any S-record is written.
            ftdiDevice.SetBaudRate(FLASH_BAUDRATE);

            // XON_XOFF flow control
            const byte xon = 0x11; //XON (=Ctrl-Q)
            const byte xoff = 0x13; //XOFF (=Ctrl-S)
            // With XON/XOFF the device throttles the host in-band, which is why CheckResponse
            // drops XON bytes instead of logging them as response text.
            ftdiDevice.SetFlowControl((ushort)FlowControl.XON_XOFF, xon, xoff);

            //set the timeouts
            ftdiDevice.SetTimeouts((uint)(FLASH_TIMEOUT * 5), (uint)(FLASH_TIMEOUT * 5));
        }
        #endregion

        #region background flashing functions
        /// <summary>
        /// executed if backgroundWorker is started. Contains main routine for sending the SRecord lines
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        private void bgFlash_DoWork(object sender, DoWorkEventArgs e)
        {
            // foreground progress reporter
            BackgroundWorker bw = sender as BackgroundWorker;
            // Response text, counters and flags are reset here, on the worker thread, so each run
            // starts from a clean state even though the same loader instance is reused.
            response = new StringBuilder();
            int dataSent = 0;
            int bytesIndex = 0;
            successResponseReceived = false;
            bootIndicationCount = 0;

            try
            {
                List<byte> recordLine = new List<byte>(SRECORD_MAX_LENGTH_LINE);
                //**************** extract one SRecord line and send per iteration
                while (bytesIndex < szBuffer.Length)
                {
                    recordLine.Clear();
                    // Collects one record up to the first CR or LF; the terminator itself is not
                    // yet consumed.
                    while (bytesIndex < szBuffer.Length && szBuffer[bytesIndex] != '\n' && szBuffer[bytesIndex] != '\r')
                    {
                        recordLine.Add(szBuffer[bytesIndex]);
                        bytesIndex++;
                    }

                    //skip empty lines
                    if (recordLine.Count != 0)
                    {
                        // After a non-empty record, the CR/LF and everything else up to the next
                        // 'S' are appended, so each write carries the record with its line ending.
                        // At end of file the loop stops at the buffer length.
                        while (bytesIndex < szBuffer.Length && szBuffer[bytesIndex] != 'S') 
                        {
                            recordLine.Add(szBuffer[bytesIndex]);
                            bytesIndex++;
                        }
                    }
                    else
                    {
                        // An empty line means the index sits on a lone CR or LF, which is skipped
                        // one byte at a time.
                        bytesIndex++;
                    }

                    //**************** send line on Device
                    const int maxLoopCount = 1000;

                    #region //reduce the rate of bytes to send - check if remote processor is ready for next line
                    if (recordLine.Count > 0)
                    {
                        uint txBytesWating = ftdiDevice.GetTxBytesWaiting();
                        // Waits while more than 1000 bytes are still queued for transmission, so
                        // the file is not pushed much faster than the boot loader takes it. The
                        // wait has no upper bound.
                        while (txBytesWating > maxLoopCount)
                        {
                            Thread.Sleep(1); //wait and recheck
                            txBytesWating = ftdiDevice.GetTxBytesWaiting();
                        }//END while
                    }
                    #endregion
                    #region upload one S-Record

                    uint bytesWritten = 0;
                    if (recordLine.Count > 0)
                    {
                        bytesWritten = ftdiDevice.Write(recordLine.ToArray(), (uint)recordLine.Count);
                        dataSent += (int)bytesWritten;
                        // A short write is treated as fatal; CheckResponse runs first so a boot
                        // loader error message, if already received, is raised instead of the
                        // generic write failure.
                        if (bytesWritten < recordLine.Count)
                        {
                            CheckResponse();
                            throw new STKException("Failed to write to device " + serialNumber + " (error )");
                        }
                    }
                    #endregion
                    // Percentage of the file sent. Example: 2000 of 8000 bytes gives 2000 * 100 /
                    // 8000 = 25. dataSent * 100 overflows int for files above about 21 MB.
                    bw.ReportProgress((dataSent * 100) / szBuffer.Length, "Flashing: " + dataSent.ToString() + "Bytes");

                    //check, if bootloader sent error message
                    CheckResponse(); 
                }//END while

                //** wait some time to catch remaining bootLoader answers
                int waitCount = 1000;
                // Keeps reading for about 1000 ms in 20 ms steps (50 polls) after the last record,
                // because the success message arrives only after the final record is handled.
                while (waitCount > 0)
                {
                    CheckResponse();
                    Thread.Sleep(20); //check every 20 ms
                    waitCount -= 20;
                }

                // More than 20 '.' boot indications without a success message are still accepted
                // as success; a single indication alone is not.
                if (!successResponseReceived && bootIndicationCount > 20) //in case of incompatible HW onle single boot indication appers 
                {
                    successResponseReceived = true;
                }

                if (!successResponseReceived)
                {
                    // Distinguishes a silent device from one that answered with unrecognised text,
                    // and the text is included in the message.
                    if (response.Length == 0)
                    {
                        throw new STKException("Flashing device " + serialNumber + " failed. (No Response)");
                    }
                    else
                    {
                        throw new STKException("Flashing device " + serialNumber + " failed. (Invalid Response: " + response.ToString() + ")");
                    }
                }
                
                bw.ReportProgress(100, "Flashing: " + dataSent + "Bytes finished successful.");
                ftdiDevice.Close();
                ftdiDevice = null;
            }
            catch (Exception ex)
            {
                // Progress is set to 100 also on failure so a progress display always reaches its
                // end; the failure itself is read from FlashResultException.
                bw.ReportProgress(100, "Flashing Failed.");
                bgFlashException = ex;
                // Closing is attempted after any failure and its own exception is swallowed so the
                // original error stays in bgFlashException.
                try
                {
                    ftdiDevice.Close();
                    ftdiDevice = null;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// checks for response from the boot loader and logs response characters in a stringBuilder
        /// </summary>
        private void CheckResponse()
        {
            uint bytesAvailable = 0;
	        // Reads byte by byte until the receive queue is empty, so one call drains everything
	        // received so far.
	        bytesAvailable = ftdiDevice.GetRxBytesAvailable_unchecked();
	        if (bytesAvailable != 0)
	        {
		        uint bytesRead;
		        while (bytesAvailable !=0)
		        {
                    byte[] inputData = new byte[1];
			        bytesRead = ftdiDevice.Read_unchecked(inputData, 1);
			        // '.' characters are only counted and XON characters are dropped, so the
			        // logged response holds just the boot loader's text messages.
			        if (inputData[0] == BOOT_INDICATION_SYMBOL)
			        {
				        bootIndicationCount++;
			        }
			        if (inputData[0] != BOOT_INDICATION_SYMBOL && inputData[0] != XON) //'.'
			        {
				        response.Append(Encoding.ASCII.GetString(inputData));
			        }
			        bytesAvailable = ftdiDevice.GetRxBytesAvailable_unchecked(); //check if still bytes available
                }

                // Errors are checked before success, so a buffer holding both raises the error.
                CheckForErrorResponse();
                CheckForSuccessResponse();
	        }
        }

        /// <summary>
        /// Check for the special success response message from the boot loader.
        /// </summary>
        private void CheckForSuccessResponse()
        {
            // Success msg need to be covered in the same loops
            if (response.Length >= successMsgLength)
            {
                if (response.ToString().Contains(successResponse))
                {
                    uint flashbytes = 0;
                    try
                    {
                        // parse out flash bytes number written
                        flashbytes = Convert.ToUInt32(response.ToString().Substring(dataCounterStartIndex, dataCounterLength), 16);
                    }
                    catch (Exception)
                    {
                        throw new STKException("Flashing device " + serialNumber + " failed. (Invalid Response: " + response.ToString() + ")");
                    }
                    successResponseReceived = true;
                } //END if
            }
        }

        /// <summary>
        /// Checks for an error response from the SRec/Bootloader.
        /// </summary>
        private void CheckForErrorResponse()
        {
            // only check if the minimun length is available to avoid exceptions
            if (response.Length >= errorMsgLength)
            {
                // The search runs over the whole log each time, so once the error text is logged
                // every later call throws again.
                if (response.ToString().Contains(errorResponse))
                {
                    SRecErrorCodes errorCode = SRecErrorCodes.ERROR_FLASH;
                    try
                    {
                        // Two hex digits from index 11 of the whole log; if they are not found or
                        // not hex, the code stays ERROR_FLASH. An out-of-range value is cast
                        // anyway and prints as a number.
                        int code = Convert.ToInt16(response.ToString().Substring(erorCodeStartIndex, errorCodeLength), 16);
                        errorCode = (SRecErrorCodes)code;
                    }
                    catch (Exception)
                    {
                    }
                    throw new STKException("Flashing device " + serialNumber + " failed.(Bootloader Response: " + errorCode.ToString() + ")");
                }//END if
            }
        }

        /// <summary>
        /// Executes to call the OnFlashFinished event / raise the flashFinished signal.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void bgFlash_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //raise 
            if (OnFlashFinished != null) OnFlashFinished(this);
        }

        /// <summary>
        /// Executes to call the OnFlashProgress event.
        ///  used to update the GUI progress bar
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ProgressChangedEventArgs"/> instance containing the event data.</param>
        private void bgFlash_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (OnFlashProgress != null)
            {
                // ProgressChanged is marshalled by BackgroundWorker to the thread that started it
                // when that thread has a synchronization context, which lets this event update a
                // UI.
                OnFlashProgress(this, e.ProgressPercentage, e.UserState as string);
            }
        }
        #endregion

        #region ERROR CODES
        /// <summary>
        /// This enumeration represents the different error codes that can be received from Boot loader.
        /// </summary>
        private enum SRecErrorCodes
        {
            /// <summary>
            /// no error
            /// </summary>
            NO_ERROR = 0,
            /// <summary>
            /// The error receive
            /// </summary>
            ERROR_RECEIVE = 1,
            /// <summary>
            /// The error character
            /// </summary>
            ERROR_CHARACTER = 2,
            /// <summary>
            /// The error format
            /// </summary>
            ERROR_FORMAT = 3,
            /// <summary>
            /// The error checksum
            /// </summary>
            ERROR_CHECKSUM = 4,
            /// <summary>
            /// The error overrun
            /// </summary>
            ERROR_OVERRUN = 5,
            /// <summary>
            /// The error flash
            /// </summary>
            ERROR_FLASH = 6,
            /// <summary>
            /// The error internal
            /// </summary>
            ERROR_INTERNAL = 7,
            /// <summary>
            /// The error reserved
            /// </summary>
            ERROR_RESERVED = 8,
            /// <summary>
            /// The error protected boot section
            /// </summary>
            ERROR_PROTECTED_BOOT_SECTION = 9,
            /// <summary>
            /// The error flash secured
            /// </summary>
            ERROR_FLASH_SECURED = 10,
            /// <summary>
            /// The error flash protected
            /// </summary>
            ERROR_FLASH_PROTECTED = 11,
            /// <summary>
            /// The error can
            /// </summary>
            ERROR_CAN = 12,
            /// <summary>
            /// The error low voltage
            /// </summary>
            ERROR_LOW_VOLTAGE = 13
        }
        #endregion
    }
}
