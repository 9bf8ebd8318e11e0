using System.Drawing;
using System.ComponentModel;
using FenreVan.SPIToolkit;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// TreeSignal is the general model for graphical representation
    /// of signals and subsignals
    /// </summary>
    public interface ITreeSignal : INotifyPropertyChanged
    {
        /// <summary>
        /// Helps to make the association of a signal from the user's 
        /// perception and the name of the node in the tree.
        /// </summary>
        string DisplayName { get; set; }
         // Signal appearance - part of the triggerChart interface starts here

        /// <summary>
        /// Line and legend color
        /// </summary>
        Color LineColor { get; set; }

        /// <summary>
        /// Symbol to be shown for present events
        /// </summary>
        EnumSymbolType SymbolType { get; set; }

        /// <summary>
        /// Is the signal shown or only given as value at the cursor(s)
        /// </summary>
        bool LineVisible { get; set; }


        // Showing the line that represents the zero line (GND) of the signal
        bool ZeroLineVisible { get; set; }  

        /// <summary>
        /// Form of the sample values
        /// points may have a constant height in case of channel sampling
        /// or differing height in case of real time sampling
        /// </summary>
        float Width { get; set; }

        // Signal conditioning - part of the triggerChart interface ends here

        #region actual signal data
        /// <summary>
        /// The plotting x-coordinate of a relative index (in the read window) 1...n
        /// </summary>
        /// <param name="windowIndex">index in [1...n]</param>
        /// <returns>time position</returns>
        double GetTimeFromWindow(int windowIndex);

        /// <summary>
        /// The plotting y-coordinate of a relative index (in the read window) 1...n
        /// </summary>
        /// <param name="windowIndex">index in [1...n]</param>
        /// <returns>signal height (amplitude)</returns>
        double GetYFromWindow(int windowIndex);

        /// <summary>
        /// The plotting x-coordinate of an absolute buffer index in [0...size]
        /// </summary>
        /// <param name="bufferIndex">index in [0...size]</param>
        /// <returns>time position</returns>
        double GetTimeFromBuffer(int bufferIndex);

        /// <summary>
        /// The plotting y-coordinate of an absolute buffer index in [0...size]
        /// </summary>
        /// <param name="bufferIndex">index in [0...size]</param>
        /// <returns>signal height (amplitude)</returns>         
        double GetYFromBuffer(int bufferIndex);

        /// <summary>
        /// Current position in the sample buffer
        /// </summary>
        int WriteIndex { get; }


        #endregion


        #region from the read window cares TreeSignal only today
        /// <summary>
        /// The start postion of the scrolling window represented by the read window
        /// </summary>
        int BufferStartIndex { get; }

        /// <summary>
        /// Provides access to the read window
        /// </summary>
        IReadWindow ReadWindow { get; }

        #endregion


        #region interface methods and properties needed for chart test
        /// <summary>
        /// for debug output
        /// </summary>
        /// <returns></returns>
        string ToString();

        /// <summary>
        /// represents the data type used in the wpp module's signal engine
        /// </summary>
        SignalDataTypes DataType { get; set; }

        /// <summary>
        /// for the wpp module's signal engine
        /// </summary>
        double Phase { get; set; }

        /// <summary>
        /// for the wpp module's signal engine
        /// </summary>
        double Offset { get; set; }

        /// <summary>
        /// Physical measurement unit of the signal as physical
        /// </summary>
        string Unit { get; set; }

        /// <summary>
        /// identification of the signal keeping belonging to a formerly connecting device.
        /// </summary>
        string SignalID { get; set; }

        /// <summary>
        /// Tells wether the signal is actually shown in the chart or not.
        /// </summary>
        bool IsInChart { get; set; }

        /// <summary>
        /// Tells wether the signal is actually shown in the fileRecorder or not.
        /// </summary>
        bool IsInFileRecorder { get; set; }

        #endregion

        #region summary
        /// <summary>
        /// This information comes from the implementation's ring buffer and is needed
        /// mostly for PropertyDisplay setting (TreeSubSignalBaseWizard)
        /// </summary>
        int RingBufferMaxIndex { get; }
        #endregion
    }   // end of ITreeSignal

    #region wpp recorder prototype enums
    /// <summary>
    /// The declaration order fixes each member's underlying integer value. If a member is inserted
    /// or reordered, any stored numeric value would map to a different symbol.
    /// </summary>
    public enum EnumSymbolType { Square, Diamond, Triangle, Circle, XCross, Plus, Star, TriangleDown, HDash, VDash, UserDefined, Default, None};
    /// <summary>
    /// The same ordering rule applies to the data types. The names suggest sample width and
    /// signedness, but no conversion is shown here.
    /// </summary>
    public enum SignalDataTypes { UINT15, INT15, UINT16, INT16 }
    #endregion
}
