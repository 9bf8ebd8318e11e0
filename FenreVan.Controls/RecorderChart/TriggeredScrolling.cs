using System.Collections.Generic;
using FenreVan.Controls.ProjectTree;
using FenreVan.SPIToolkit;

namespace FenreVan.Controls.RecorderChart
{
    /// <summary>
    /// TriggeredScrolling is a strategy class that performs the windowing
    /// of the signals during recording in order to achieve the expected
    /// scrolling behavior.
    /// </summary>
    public class TriggeredScrolling
    {
        /// <summary>
        /// that's a collection of signals that hold value at the last and that
        /// fact is made use of by a number of functions
        /// </summary>
        ICollection<ITreeSignal> signals;

        // waveform scrolling
        public enum ScrollMode
        {
            /// <summary>
            /// Only Scroll is accepted by ScrollLeadWindow; the trigger modes can be stored but
            /// throw NotSupportedException when Scroll runs.
            /// </summary>
            Scroll,
            PositiveTrigger,
            NegativeTrigger,
            BothTrigger
        }

        ScrollMode scrollMode;

        ITreeSignal triggerSignal;

        public TriggeredScrolling(ICollection<ITreeSignal> signals)
        {
            this.signals = signals;
            scrollMode = ScrollMode.Scroll;
            triggerLevel = 0.0;
            triggerPosition = 0;
            // The dummy window stands in whenever the signal set is empty and no trigger signal is
            // set, so LeadReadWindow never returns null.
            readWindowDummy = STKDeviceFactory.MakeReadWindowDummy();
            triggerSignal = null;
        }

        /// <summary>
        /// The windowing algorithm
        /// </summary>
        public void Scroll()
        {
            // move the read window of the leading signal (which, for now, maps to
            // the trigger signal) according to the scroll strategy rule ...
            ulong startPosition = ScrollLeadWindow();
            // Every signal, the lead one included, gets the lead window's start position, so all
            // windows stay aligned at the same buffer position.
            foreach(ITreeSignal s in signals)
            {
                 // ... and move that of all other, those working
                 // along (<=> filtering) the first signal, independant of their 
                 // distance to it
                s.ReadWindow.StartPosition = startPosition;
            }
            // Once the lead window is full, the trigger has occurred: a single shot ends on it.
            IReadWindow r = LeadReadWindow;
            if (r.SampleCount >= (ulong)r.Size && TriggerEventDetected != null)
            {
                TriggerEventDetected();
            }
        }

        /// <summary>
        /// Apply the scroll strategy to the read window of
        /// the leadING signal.
        /// </summary>
        /// <returns>the read window position of the leadING signal</returns>
        ulong ScrollLeadWindow()
        {
            // The lead window is read once here, so the switch and the returned position refer to
            // the same window.
            IReadWindow r = LeadReadWindow;
            switch (scrollMode)
            {
                case ScrollMode.Scroll:
                    // go to the end of the filled buffer ...
                    r.ScrollToBufferEnd();
                    break;
                default:
                    // Selecting any mode other than Scroll makes every later Scroll call throw
                    // until the mode is set back.
                    throw new System.NotSupportedException("Only the scroll mode is supported.");
            }
            // ... and return its position
            return r.StartPosition;
        }

        public ScrollMode TriggeredScrollMode
        {
            get { return scrollMode; }
            set { scrollMode = value; }
        }

        public double TriggerLevel
        {
            get { return triggerLevel; }
            set { triggerLevel = value; }
        }

        public int TriggerPosition
        {
            get { return triggerPosition; }
            set { triggerPosition = value; }
        }

        // can be null
        public ITreeSignal TriggerSignal
        {
            get { return triggerSignal; }
            set { triggerSignal = value; }
        }

        // any signal or dummy
        IReadWindow LeadReadWindow
        {
            get 
            {
                // If there's no explicit trigger signal, the first one in the set
                // (usually the first one added) is used first
                if(triggerSignal != null)
                {
                    // An explicit trigger signal takes precedence even if it is not part of the
                    // scrolled set.
                    return triggerSignal.ReadWindow;
                }
                else 
                {
                    foreach(ITreeSignal s in signals)
                    {
                        // This returns on the first element, so which signal leads depends on the
                        // collection's enumeration order.
                        return s.ReadWindow;
                    }
                }
                return readWindowDummy;
            }
        }

        /// <summary>
        /// Indication of ring buffer fill state (0...100%)
        /// </summary>
        public int BufferFillState
        {
            get 
            {
                // The ratio is computed in double, so with SampleCapacity 0 the result is infinity
                // or NaN, not a DivideByZeroException. Example: 750 of 1000 samples gives 75.
                double fill = (double) LeadReadWindow.SampleCount / LeadReadWindow.SampleCapacity * 100;
                // The result is capped at 100 but not floored. A NaN fill skips this cap, and its
                // cast to int is undefined.
                if(fill > 100)
                    fill = 100;
                return (int) System.Math.Round(fill);
            }
        }

        IReadWindow readWindowDummy;
        double triggerLevel;
        int triggerPosition;

        #region event boilerplate code
        // Subscription management
        /// <summary>
        /// Raised when a trigger event has been detected
        /// </summary>
        public event TriggerEvent TriggerEventDetected;
        #endregion
    }
}
