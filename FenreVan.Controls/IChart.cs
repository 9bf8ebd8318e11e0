using System.Windows.Forms;
using FenreVan.Controls.ProjectTree;
using FenreVan.SPIToolkit;
using FenreVan.TraceChart;

namespace FenreVan.Controls
{
    /// <summary>
    /// A user interface for triggering tools interface
    /// </summary>
    public interface IChart
    {
        /// <summary>
        /// Add a new signal to the collection of signals to show
        /// in this library called trace
        /// </summary>
        void AddSignal(ITreeSignal signal);

        /// <summary>
        /// Remove a signal - the best way to disable it ;-)
        /// </summary>
        void RemoveSignal(ITreeSignal signal);

        /// <summary>
        /// Remove all signals from the trigger chart
        /// </summary>
        void RemoveAllSignals();

        /// <summary>
        /// Update the chart display by all means
        /// </summary>
        void UpdateChart();

        /// <summary>
        /// That event is sent to all interested parties when triggering occurred.
        /// </summary>
        event TriggerEvent TriggerEventDetected;

        /// <summary>
        /// Start the recording process while scanning the trigger source
        /// </summary>
        void StartRecording(bool singleShot);

        /// <summary>
        /// Stops what StartRecording began.
        /// </summary>
        void StopRecording();

        #region Trigger stuff

        /// <summary>
        /// Grid on/off
        /// </summary>
        bool Grid
        {
            get;
            set;
        }

        /// <summary>
        /// is legend visible
        /// </summary>
        bool ShowLegend
        {
            get;
            set;
        }

        /// <summary>
        /// chart title
        /// </summary>
        string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Y-axis name
        /// </summary>
        string YAxisName
        {
            get;
            set;
        }

        /// <summary>
        /// own X-axis name
        /// </summary>
        string CustomName
        {
            get;
            set;
        }

        /// <summary>
        /// chart style
        /// </summary>
        ChartStyle ChartStyle
        {
            get;
            set;
        }

        /// <summary>
        /// automatic Y-axis limitation mode
        /// </summary>
        bool YAxisLimitsAutomatic
        {
            get;
            set;
        }

        /// <summary>
        /// lower Y-axis limitation
        /// </summary>
        double YAxisLowLimit
        {
            get;
            set;
        }

        /// <summary>
        /// upper Y-axis limitation
        /// </summary>
        double YAxisHighLimit
        {
            get;
            set;
        }

        /// <summary>
        /// own X-axis scale
        /// </summary>
        double CustomScale
        {
            get;
            set;
        }

        /// <summary>
        /// X-axis unit
        /// </summary>
        XAxisUnits XAxisUnit
        {
            get;
            set;
        }

        #endregion


        #region Chart save options

        /// <summary>
        /// which Save options should be used
        /// </summary>
        SaveStyles SaveStyle
        {
            get;
            set;
        }
        #endregion

        #region Show Chart wizard

        /// <summary>
        /// Opens the Chart configuration wizard
        /// </summary>
        void OpenProperties();
        // ************************************************************************************
        // Basic persistence
        // ************************************************************************************

        /// <summary>
        /// Saves the chart properties
        /// </summary>
        void SaveProperties();
        /// <summary>
        /// ZedGraphControlSaveDataAsCSV Config
        /// </summary>
        ZedGraphControlSaveDataAsCSV CSVconfig { get;} 
        #endregion
    }   //end of IChart
    #region enums used in IChart setting 

    /// <summary>
    /// Enum members are listed in the property grid by name, so renaming one changes the text users
    /// see.
    /// </summary>
    public enum ChartStyle
    {
        Printable,
        Oscilloscope
    }

    /// <summary>
    /// Units
    /// </summary>
    public enum XAxisUnits
    {
        /// <summary>
        /// Toolkit_time and Custom_time are the two choices; CustomScale and CustomName exist
        /// alongside the Custom_time choice.
        /// </summary>
        Toolkit_time,
        Custom_time
    }

    /// <summary>
    /// Save options
    /// </summary>
    public enum SaveStyles
    {
        /// <summary>
        /// SaveAsPrintable and None are the two export appearance choices.
        /// </summary>
        SaveAsPrintable,
        None
    }
    #endregion

    /// <summary>
    /// Triggering occurred
    /// </summary>
    public delegate void TriggerEvent();

}
