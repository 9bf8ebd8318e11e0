/*
 * Presents the shared file recorder's settings to a property grid as attributed pass-through
 * properties that read and write one recorder instance. Setters other than ActivateRecorder and
 * DecimalSymbol write only when the recorder's IsRecording is false, and otherwise drop the value
 * without an error. DecimalSymbol, EntrySeparator, TextSeparator, SplitFile and
 * SplitMaxSampleCount also copy each accepted value into the main chart's CSV configuration, so
 * the recorder and the chart share one CSV format. The folder, prefix, overwrite behaviour, name
 * format and file name are set on the recorder alone.
 */
using System.Drawing.Design;
using FenreVan.Controls.FileRecorder;
using FenreVan.Controls.RecorderChart;
using FenreVan.TraceChart;
using System.ComponentModel;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// Property-grid view of the shared file recorder; most settings are ignored while a recording
    /// runs, so files in progress keep a consistent format.
    /// </summary>
    public class FileRecorderProperties
    {
        #region Fields (1)

        /// <summary>
        /// Every property passes straight through to this instance with no local copy, so the grid
        /// always shows the recorder's current values.
        /// </summary>
        private FileRecorder.FileRecorder frec;

        #endregion Fields

        #region Constructors (1)

        public FileRecorderProperties()
        {
            // Binds to whichever recorder is shared at construction; replacing it later does not
            // update this object.
            frec = FileRecorderFactory.MainFileRecorder;
        } 

        #endregion Constructors

        #region Properties (16)

        /// <summary>
        /// The Editor attribute makes the property grid open RecorderFolderBrowser as the
        /// UITypeEditor for this value instead of a plain text box.
        /// </summary>
        [Description("Sets the folder to save recorded data.")]
        [Category("Recorder Settings")]
        [Editor(typeof(RecorderFolderBrowser), typeof(UITypeEditor))]
        public string RecorderFolder
        {
            get { return frec.RecorderFolder; }
            set
            {
                // A change made while recording is discarded, and because the getter reads the
                // recorder, the grid then shows the unchanged folder again.
                if (!frec.IsRecording)
                {
                    frec.RecorderFolder = value;
                }
            }
        }

        [Description("Represents the token that will be displayed at the filename´s beginning.")]
        [Category("Recorder Settings")]        
        public string FileNamePrefix
        {
            get { return frec.FileNamePrefix; }
            set
            {
                // Any string, including an empty one, is passed on unchecked, unlike the CSV
                // separators below.
                if (!frec.IsRecording)
                {
                    frec.FileNamePrefix = value;
                }
            }
        }

        /// <summary>
        /// Because the value is an enum, it is edited in the grid by choosing one of the enum's
        /// members.
        /// </summary>
        [Category("Recorder Settings")]
        [Description("Determines wheter an existing file will be overwritten.")]
        public FileRecorder.FileRecorder.EnumOverwriteBehaviour OverwriteBehaviour
        {
            get { return frec.OverwriteBehaviour; }
            set
            {
                if (!frec.IsRecording)
                {
                    frec.OverwriteBehaviour = value;
                }
            }
        }

        [Description("Determines how the file name will be created.")]
        [Category("Recorder Settings")]
        public FileRecorder.FileRecorder.FileNameFormats FileNameFormat
        {
            get { return frec.FileNameFormat; }
            set
            {
                if (!frec.IsRecording)
                {
                    frec.FileNameFormat = value;
                }
            }
        }

        [Category("Recorder Settings")]
        [Description("Activates or deactivates the recording function.")]
        public bool ActivateRecorder
        {
            get { return frec.ActivateRecorder; }
            // Unlike the other settings, this applies during recording so recording can be
            // switched off.
            set { frec.ActivateRecorder = value; }
        }


        [Description("Save data as comma seperated file.")]
        [Category("Recorder Settings")]
        public FileRecorder.FileRecorder.filetype FileExtension
        {
            // Read-only: the file type cannot be chosen here.
            get { return frec.FileExtension; }
        }

        /// <summary>
        /// DisplayName changes only the label shown in the grid; code still uses the DecimalSymbol
        /// name.
        /// </summary>
        [Category("CSV Settings")]
        [Description("Sets the decimal symbol.")]
        [DisplayName("Decimal symbol")]
        public FileRecorder.FileRecorder.DecimalSeperator DecimalSymbol
        {
            get { return frec.DecimalSymbol; }
            // Applies even while recording; the chart's CSV settings are kept in step with the
            // recorder.
            set 
            {
                frec.DecimalSymbol = value;
                // The cast maps between two distinct enum types by their underlying numeric
                // values, so both enums must keep their members at matching values for the chart
                // to get the same symbol.
                RecorderChartFactory.MainChart.CSVconfig.DecimalSymbol = (ZedGraphControlSaveDataAsCSV.DecimalSeperator)value;
            }
        }

        [Category("CSV Settings")]
        [Description("Sets the symbol that separates values from each other.")]
        public string EntrySeparator
        {
            get { return frec.EntrySeparator; }
            set
            {
                if (!frec.IsRecording)
                {
                    // Empty separators are ignored so the file always has a delimiter; a null
                    // value throws here.
                    if (value.Length > 0)
                    {
                        frec.EntrySeparator = value;
                        // The chart is written after the recorder and only for values that passed
                        // both checks, so both configurations receive the same separator.
                        RecorderChartFactory.MainChart.CSVconfig.EntrySeparator = value;
                    }
                }
            }
        }

        [Description("Sets the text separator symbol.")]
        [Category("CSV Settings")]
        public string TextSeparator
        {
            get { return frec.TextSeparator; }
            set
            {
                if (!frec.IsRecording)
                {
                    // Empty values are ignored, as for the entry separator.
                    if (value.Length > 0)
                    {
                        frec.TextSeparator = value;
                        RecorderChartFactory.MainChart.CSVconfig.TextSeparator = value;
                    }
                }
            }
        }

        [Description("Activates or deactivates splitted file saving. If the specified maximum length is reached incoming data will be saved to the next file.")]
        [Category("Recorder Settings")]
        public bool SplitFile
        {
            get { return frec.SplitFile; }
            set
            {
                if (!frec.IsRecording)
                {
                    frec.SplitFile = value;
                    // The split flag and the per-file sample limit below are both mirrored into
                    // the chart's CSV configuration, which keeps its split settings equal to the
                    // recorder's.
                    RecorderChartFactory.MainChart.CSVconfig.SplitFile = value;
                }
            }
        }

        [Description("Sets the number of samples that will be saved in each splitted file for every channel.")]
        [Category("Recorder Settings")]
        public uint SplitMaxSampleCount
        {
            get { return frec.SplitMaxSampleCount; }
            set
            {
                if (!frec.IsRecording)
                {
                    // Stored as given; a zero value is not rejected here.
                    frec.SplitMaxSampleCount = value;
                    RecorderChartFactory.MainChart.CSVconfig.SplitMaxSampleCount = value;
                }
            }
        }

        [Category("Recorder Settings")]
        [Description("Sets the file name for recorded data saving.")]
        public string FileName
        {
            get { return frec.FileName; }
            set
            {
                if (!frec.IsRecording)
                {
                    // Unlike the CSV and split settings, the file name is set only on the recorder
                    // and not in the chart's CSV configuration.
                    frec.FileName = value;
                }
            }
        } 
        #endregion Properties
    }
}
