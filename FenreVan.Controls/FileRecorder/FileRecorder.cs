using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FenreVan.Controls.ProjectTree;
using FenreVan.MessageLog;
using FenreVan.Controls.Properties;
using System.Globalization;
  

namespace FenreVan.Controls.FileRecorder
{
    /// <summary>
    /// Implements a FileRecorder which writes added signals in the ring buffer to file (depending on property settings)
    /// </summary>
    public class FileRecorder
    {
        /// <summary>
        /// Selects the decimal separator for numbers written to the CSV file. It is stored in
        /// settings as its Int16 value.
        /// </summary>
        public enum DecimalSeperator
        {
            Comma,
            Point
        }

        public enum filetype
        {
            xml = 1,
            mat = 2,
            csv = 3,
        }

        public enum generate { xml = 1, mat = 2, csv = 3 }

        /// <summary>
        /// Naming schemes used by GetRecorderFilePath. The Index variants search for the first
        /// unused three-digit index.
        /// </summary>
        public enum FileNameFormats
        {
            Prefix,
            Prefix_Date,
            Prefix_Index,
            Prefix_Date_Index
        }

        public enum EnumOverwriteBehaviour
        {
            AlwaysAsk,
            AlwaysOverwrite
        }

        private List<ITreeSignal> signals;
        /// <summary>
        /// en-US is built with useUserOverride false, so the user's regional settings do not change
        /// number output. Only NumberDecimalSeparator is replaced during a recording.
        /// </summary>
        private NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
        /// <summary>
        /// Holds the separator that was in nfi before a recording, so StopRecording can put it
        /// back.
        /// </summary>
        private string oldDecimalSymbol = "";
        private bool recording = false;
        private StreamWriter recorderFileStream;
        private bool activateRecorder = false;
        private string entrySeparator = ";";
        private string textSeparator = "\"";
        private double startSampleTime;
        private bool isStartSampleTimeValid;

        /// <summary>
        /// Ring-buffer index of the next sample that has not yet been written to file.
        /// </summary>
        private int lastWriteIndex;
        private bool splitFile = false;
        /// <summary>
        /// Setter ignores values below 100.
        /// </summary>
        private UInt32 splitMaxSampleCount = 1000000;
        private UInt32 splitSampleCount = 0;
        /// <summary>
        /// Index of the current split fragment. It goes into file names as three digits, e.g. 7
        /// becomes "007".
        /// </summary>
        UInt16 postFix = 0;
        /// <summary>
        /// Index that the Index formats chose for the first fragment; later fragments of the same
        /// recording keep it.
        /// </summary>
        private int recordingIndex = 0;

        private string fileName = "FileName";
        private DecimalSeperator decimalSymbol = DecimalSeperator.Comma;
        private FileNameFormats recorderFileNameFormat = FileNameFormats.Prefix_Index;
        private string recorderFolder = @".\RecorderData";
        private string prefix = "rec";
        /// <summary>
        /// Never reassigned in this class, so recorded files always take the extension "csv" from
        /// the enum name.
        /// </summary>
        private filetype extension = filetype.csv;
        private EnumOverwriteBehaviour overwriteBehaviour = EnumOverwriteBehaviour.AlwaysAsk;


        public FileRecorder()
        {
            signals = new List<ITreeSignal>();
            recorderFileStream = null;
            startSampleTime = 0.0;
            isStartSampleTimeValid = false;
        }

        // ==========================
        // Load, Save properties from Settings
        // ==========================
        public void OpenProperties()
        {
            // Reload comes first so the values read below are the persisted ones. Each setter
            // rejects the change and posts a message if a recording is running.
            Settings.Default.Reload();

            // The stored Int16 is cast without a range check. An undefined FileNameFormat value
            // makes GetRecorderFilePath return an empty path.
            this.DecimalSymbol = (DecimalSeperator)Convert.ToInt16(Settings.Default.FileRecorder_DecimalSymbol);
            this.EntrySeparator = Settings.Default.FileRecorder_EntrySeparator.ToString();

            this.FileNameFormat = (FileNameFormats)Convert.ToInt16(Settings.Default.FileRecorder_FileNameFormat);
            this.FileNamePrefix = Settings.Default.FileRecorder_FileNamePrefix.ToString();
            this.OverwriteBehaviour = (FileRecorder.EnumOverwriteBehaviour)Convert.ToInt16(Settings.Default.FileRecorder_OverwriteBehaviour);
            this.RecorderFolder = Settings.Default.FileRecorder_RecorderFolder.ToString();
            this.TextSeparator = Settings.Default.FileRecorder_TextSeparator.ToString();
            this.SplitFile = Convert.ToBoolean(Settings.Default.FileRecorder_SplitFile);
            this.SplitMaxSampleCount = Settings.Default.FileRecorder_SplitMaxSampleCount;
            this.FileName = Settings.Default.FileRecorder_FileName.ToString();
        }

        public void SaveProperties()
        {
            // Values are read from FileRecorderFactory.MainFileRecorder, not from this instance.
            Settings.Default.FileRecorder_DecimalSymbol = Convert.ToInt16(FileRecorderFactory.MainFileRecorder.DecimalSymbol);
            Settings.Default.FileRecorder_EntrySeparator = FileRecorderFactory.MainFileRecorder.EntrySeparator;

            Settings.Default.FileRecorder_FileNameFormat = Convert.ToInt16(FileRecorderFactory.MainFileRecorder.FileNameFormat);
            Settings.Default.FileRecorder_FileNamePrefix = FileRecorderFactory.MainFileRecorder.FileNamePrefix;
            Settings.Default.FileRecorder_OverwriteBehaviour = Convert.ToInt16(FileRecorderFactory.MainFileRecorder.OverwriteBehaviour);
            Settings.Default.FileRecorder_RecorderFolder = FileRecorderFactory.MainFileRecorder.RecorderFolder;
            Settings.Default.FileRecorder_TextSeparator = FileRecorderFactory.MainFileRecorder.TextSeparator;
            Settings.Default.FileRecorder_SplitFile = FileRecorderFactory.MainFileRecorder.SplitFile;
            Settings.Default.FileRecorder_SplitMaxSampleCount = FileRecorderFactory.MainFileRecorder.SplitMaxSampleCount;
            Settings.Default.FileRecorder_FileName = FileRecorderFactory.MainFileRecorder.FileName;
            Settings.Default.Save();
        }

        /// <summary>
        /// If <b>true</b> automatic recording is activated (e.g. after DAQ measurement start)
        /// </summary>
        public bool ActivateRecorder
        {
            get { return this.activateRecorder; }
            set { this.activateRecorder = value; }
        }

        /// <summary>
        /// Determines if new signal samples will be written to RecorderFolder file.
        /// </summary>
        public bool IsRecording																
        {
            get { return recording; }
            set
            {
                // Once recording has started, this setter cannot change the flag. Only
                // StopRecording clears it.
                if (recording == false)
                {
                    recording = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// Splits file into separate fragment files with given SplitMaxSampleCount in each file.
        /// </summary>
        public bool SplitFile
        {
            get { return this.splitFile; }
            set
            {
                if (this.recording == false)
                {
                    this.splitFile = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// Sample count for each split file
        /// </summary>
        public UInt32 SplitMaxSampleCount
        {
            get { return this.splitMaxSampleCount; }
            set
            {
                if (this.recording == false)
                {
                    // Values below 100 are dropped without any message.
                    if (value >= 100)
                    {
                        this.splitMaxSampleCount = value;
                    }
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// The folder where all the data is written to
        /// </summary>
        public string RecorderFolder
        {
            get { return recorderFolder; }
            set
            {
                if (recording == false)
                {
                    recorderFolder = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// First part of filename
        /// </summary>
        public string FileNamePrefix
        {
            get { return prefix; }
            set
            {
                if (recording == false)
                {
                    prefix = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// determines the action that should be taken, if the file to be recorded is already existing in the selected Recording folder
        /// </summary>
        public EnumOverwriteBehaviour OverwriteBehaviour
        {
            get { return this.overwriteBehaviour; }
            set
            {
                if (this.recording == false)
                {
                    this.overwriteBehaviour = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// Describes how the filename should be generated
        /// Prefix-SignalName-Date-IndexNr
        /// </summary>
        public FileNameFormats FileNameFormat
        {
            get { return recorderFileNameFormat; }
            set
            {
                if (recording == false)
                {
                    recorderFileNameFormat = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// the respective file extension will be appended to the recorded file 
        /// </summary>
        public filetype FileExtension
        {
            get { return this.extension; }
        }

        /// <summary>
        /// Symbol for decimal separator in csv files
        /// </summary>
        public DecimalSeperator DecimalSymbol
        {
            get { return decimalSymbol; }
            set
            {
                if (recording == false)
                {
                    decimalSymbol = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// Signalname part in filename
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set
            {
                if (recording == false)
                {
                    this.fileName = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// The symbol used to separate entries in the csv file
        /// </summary>
        public string EntrySeparator
        {
            get { return entrySeparator; }
            set
            {
                if (recording == false)
                {
                    entrySeparator = value;
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        /// <summary>
        /// The symbol to separate text entries in csv file (shown inside the property grid of the DXToolkit)
        /// </summary>
        [System.ComponentModel.Category("CSV Settings"),
        System.ComponentModel.Description("")]
        public string TextSeparator
        {
            get { return textSeparator; }
            set
            {
                if (recording == false)
                {
                    // The '_' symbol is used internally to replace the text separator in the signal names
                    if (value == "_")
                    {
                        MsgLog.PostMessage(EnumMessageType.Message, "This symbol is not supported as text separator. Use another one.", "");
                    }
                    else
                    {
                        textSeparator = value;
                    }
                }
                else
                {
                    PostDontChangeMessage();
                }
            }
        }

        private void PostDontChangeMessage()
        {
            MsgLog.PostMessage(EnumMessageType.Message, "FileRecorder properties can not be changed while the FileRecorder is still running. First stop the FileRecorder.", "");
        }

        /// <summary>
        /// Removes all signals from FileRecorder observerlist
        /// </summary>
        public void RemoveAllSignals()
        {
            foreach (ITreeSignal signal in this.signals)
            {
                signal.IsInFileRecorder = false;
            }

            this.signals.Clear();
        }

        /// <summary>
        /// Removes given signal from FileRecorder observers
        /// </summary>
        /// <param name="signal"></param>
        public void RemoveSignal(ITreeSignal signal)
        {
            signal.IsInFileRecorder = false;
            this.signals.Remove(signal);
        }

        /// <summary>
        /// Adds given signal from FileRecorder observers
        /// </summary>
        /// <param name="signal"></param>
        public void AddSignal(ITreeSignal signal)
        {
            signal.IsInFileRecorder = true;
            this.signals.Add(signal);
        }

        /// <summary>
        /// Start recording 
        /// </summary>
        public bool StartRecording()
        {
            // Returns true if already recording. Returns false when there are no signals or the
            // user declines to overwrite. Throws if the folder is missing.
            if (this.recording)
            {
                return true;
            }

            if (this.signals.Count == 0)
            {
                MsgLog.PostMessage(EnumMessageType.Warning, "Add at least one signal (per drag and drop) for recording.", "");
                return this.recording;
            }

            MsgLog.PostMessage(EnumMessageType.Message, "FileRecorder has been started.", "");
            // The extension comes from the enum name, e.g. filetype.csv gives "csv".
            string recorderFilePath = GetRecorderFilePath(this.fileName, this.extension.ToString());

            if (!Directory.Exists(this.recorderFolder))
            {
                throw new Exception("RecorderFolder does not exist.");
            }

            if (File.Exists(recorderFilePath))
            {
                // With AlwaysAsk, a modal Yes/No box blocks the calling thread until the user
                // answers.
                if (this.overwriteBehaviour != EnumOverwriteBehaviour.AlwaysOverwrite)
                {
                    if (OverwriteFile(recorderFilePath) == false)
                    {
                        MsgLog.PostMessage(EnumMessageType.Message, "Recording aborted by user.", "");
                        return this.recording;
                    }
                }
            }
            CreateNewFileHeader(recorderFilePath);

            // Recording starts at the start of signals[0]'s buffer, so samples already in the
            // buffer are written too.
            lastWriteIndex = signals[0].BufferStartIndex;
            startSampleTime = 0;
            isStartSampleTimeValid = false;

            this.recording = true;

            return recording;
        }

        /// <summary>
        /// Opens or truncates the file, switches nfi to the chosen decimal symbol and writes one
        /// header row. Each signal takes two columns, time and value, in the same order
        /// RecordSamples writes them.
        /// </summary>
        private void CreateNewFileHeader(string filePath)
        {
            // create new file
            recorderFileStream = new StreamWriter(filePath, false);

            // This also runs for every split fragment, so the value saved here is the one
            // StopRecording restores.
            oldDecimalSymbol = nfi.NumberDecimalSeparator;
            switch (this.DecimalSymbol)
            {
                case DecimalSeperator.Comma:
                    nfi.NumberDecimalSeparator = ",";
                    break;
                case DecimalSeperator.Point:
                    nfi.NumberDecimalSeparator = ".";
                    break;
            }

            // add header with signal names
            foreach (ITreeSignal signal in signals)
            {
                // replace text separator symbol in signal name with underscore
                string signalName = signal.DisplayName.Replace(textSeparator, "_");

                // write header
                recorderFileStream.Write("Time " + signalName + entrySeparator);
                recorderFileStream.Write(signalName + entrySeparator);
            }

            // Rows end with "\n" only, not "\r\n".
            recorderFileStream.Write("\n");
        }

        private double StartSampleTime 
        {
            get
            {
                // Stays 0 until signals[0] has written past the start index, then latches that
                // first sample's time.
                if (isStartSampleTimeValid == false)
                {
                    // start after first (new) sample which has been added
                    if (signals[0].WriteIndex != lastWriteIndex)
                    {
                        startSampleTime = signals[0].GetTimeFromBuffer(lastWriteIndex);
                        isStartSampleTimeValid = true;
                    }
                }

                return startSampleTime; 
            }
        }

        /// <summary>
        /// Stop recording
        /// </summary>
        public void StopRecording()
        {
            if (!this.recording) return;

            // record last samples
            RecordSamples();

            this.recording = false;

            // open recorder folder
            if (Directory.Exists(this.recorderFolder))
            {
                // Opens the folder in the Windows shell. Where it can't (Mono always throws),
                // the failure is posted and the file is still closed below.
                try
                {
                    System.Diagnostics.Process.Start(this.recorderFolder);
                }
                catch (Exception ex)
                {
                    MsgLog.PostException(ex.Message, ex, "");
                }
            }

            // Resets the split counters so the next recording starts again at fragment 000.
            postFix = 0;
            splitSampleCount = 0;

            // The stream can be null when a split closed the last fragment exactly at the final
            // sample.
            if (recorderFileStream != null)
            {
                recorderFileStream.Close();
            }
            MsgLog.PostMessage(EnumMessageType.Message, "FileRecorder has been stopped.", "");

            // restore the old decimal symbol
            nfi.NumberDecimalSeparator = oldDecimalSymbol;
        }

        #region Record
        /// <summary>
        /// Writes new samples to file stream
        /// </summary>
        public void RecordSamples()
        {
            if (!this.recording) return;

            // All signals are read up to the smallest WriteIndex among them. Every signal is read
            // at the same indexes.
            int stopWriteIndex = signals[0].WriteIndex;

            // find the minimum WriteIndex of all signals (they all should be the same)
            foreach (ITreeSignal signal in this.signals)
            {
                if (signal.WriteIndex < stopWriteIndex)
                {
                    stopWriteIndex = signal.WriteIndex;
                }
            }

            // Only signals[0]'s buffer size is used for wrapping, so all signals are expected to
            // share it.
            int maxIndex = signals[0].RingBufferMaxIndex;

            // write until stopWriteIndex is reached
            for (int writeIndex = this.lastWriteIndex; writeIndex != stopWriteIndex;)
            {
                // open the next split file if the previous one was closed at the end of a block
                if (this.recorderFileStream == null)
                {
                    CreateNewFileHeader(GetRecorderFilePath(this.FileName + postFix.ToString(), this.extension.ToString()));
                }

                // write each signal into stream
                foreach (ITreeSignal signal in this.signals)
                {
                    // Formatted with nfi so the chosen decimal symbol is used regardless of the
                    // thread culture.
                    this.recorderFileStream.Write(signal.GetTimeFromBuffer(writeIndex).ToString("", nfi)
                        + this.entrySeparator);
                    this.recorderFileStream.Write(signal.GetYFromBuffer(writeIndex).ToString("", nfi)
                        + this.entrySeparator);
                }

                // finish line
                this.recorderFileStream.Write("\n");

                // next sample
                writeIndex++;
                if (writeIndex >= maxIndex)
                {
                    // end of buffer
                    writeIndex = 0;
                }

                if (splitFile == true)
                {
                    splitSampleCount++;
                    // For example, with a count of 1000, rows 1–1000 go to fragment 000 and row
                    // 1001 starts fragment 001.
                    if (splitSampleCount == splitMaxSampleCount)
                    {
                        splitSampleCount = 0;
                        postFix++;

                        // Split file
                        recorderFileStream.Close();
                        recorderFileStream = null;
                        // The next fragment is opened here only if samples remain. Otherwise it is
                        // opened at the top of the loop on a later call, so no empty file with
                        // only a header is created.
                        if (writeIndex != stopWriteIndex)
                        {
                            string filePath = GetRecorderFilePath(this.FileName + postFix.ToString(), this.extension.ToString());
                            CreateNewFileHeader(filePath);
                        }
                    }
                }
            }

            // The next call continues from here, which leaves no gap and no duplicate row.
            this.lastWriteIndex = stopWriteIndex;
        }

        /// <summary>
        /// Returns path to output file
        /// outputFileName is usually the signalName
        /// </summary>
        private string GetRecorderFilePath(string signalName, string extension)
        {
            // A later split fragment starts the search at its recording's index.
            int postfixIndex = this.postFix > 0 ? this.recordingIndex : 0;

            string splitPostfix = "";

            string filePathStart = this.recorderFolder + @"\" + this.prefix + "_"
                + this.fileName + "_";

            if (this.splitFile == true)
            {
                // The fragment number is added only when splitting is on. Otherwise that part of
                // the name stays empty.
                splitPostfix = this.postFix.ToString("D3");
            }

            switch (this.recorderFileNameFormat)
            {
                case FileNameFormats.Prefix:
                    return filePathStart + "_" + splitPostfix + "." + extension;

                case FileNameFormats.Prefix_Date:
                    // The date is written as yyyy-MM-dd, which holds no path characters.
                    return filePathStart + "_" + DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                        + "_" + splitPostfix + "." + extension;

                case FileNameFormats.Prefix_Index:
                    // Tries indexes 000 to 999 (a later fragment from its recording's index on)
                    // and returns the first unused path. If all exist, it returns the name
                    // without an index, even if that file exists.
                    while (postfixIndex < 1000)
                    {
                        string outputFilePath = filePathStart + "_" + postfixIndex.ToString("D3")
                            + "_" + splitPostfix + "." + extension;

                        if (!File.Exists(outputFilePath))
                        {
                            this.recordingIndex = postfixIndex;
                            return outputFilePath;
                        }
                        postfixIndex++;
                    }

                    return filePathStart + "_" + splitPostfix + "." + extension;

                case FileNameFormats.Prefix_Date_Index:

                    // find index postfix which is not already used
                    while (postfixIndex < 1000)
                    {
                        string outputFilePath = filePathStart + "_" + DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                            + "_" + postfixIndex.ToString("D3") + "_" + splitPostfix + "." + extension;

                        if (!File.Exists(outputFilePath))
                        {
                            this.recordingIndex = postfixIndex;
                            return outputFilePath;
                        }
                        postfixIndex++;
                    }

                    return filePathStart + "_" + splitPostfix + "." + extension;
                default:
                    // Reached only for values outside the enum, which a cast from settings can
                    // produce.
                    return "";
            }            
        }
        #endregion

        private bool OverwriteFile(string fileName)
        {
            DialogResult result = MessageBox.Show("Overwrite? \n" + fileName, "Overwrite Existing file",
            MessageBoxButtons.YesNo);

            // Any result other than Yes counts as declining.
            return result == DialogResult.Yes ? true : false;            
        }
    }
}
