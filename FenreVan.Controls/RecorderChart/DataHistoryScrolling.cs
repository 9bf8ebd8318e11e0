/*
 * Moves a shared read window over the recorded samples of a set of tree signals, either by single
 * samples or by pages of one window size. The first signal's ReadWindow is the lead, and counts,
 * sizes and the current position are read from it. Every move writes the same start position to
 * all signals so they stay aligned. With no signals, a dummy window from STKDeviceFactory stands
 * in for reads.
 */
using System.Collections.Generic;
using FenreVan.Controls.ProjectTree;
using FenreVan.SPIToolkit;

namespace FenreVan.Controls.RecorderChart
{
    public class DataHistoryScrolling
    {
        #region Fields (2)

        private ICollection<ITreeSignal> signals;
        private IReadWindow readWindowDummy;

        #endregion Fields

        #region Constructors (1)

        public DataHistoryScrolling(ICollection<ITreeSignal> signals)
        {
            readWindowDummy = STKDeviceFactory.MakeReadWindowDummy();
            this.signals = signals;
        } 

        #endregion Constructors

        #region Properties (5)

        /// <summary>
        /// Returns the first signal's window, or the dummy when the collection is empty.
        /// </summary>
        private IReadWindow LeadReadWindow
        {
            get
            {
                foreach (ITreeSignal signal in signals)
                {
                    return signal.ReadWindow;
                }
                return readWindowDummy;
            }
        }

        public int SamplePages
        {
            get
            {
                // Ceiling of SampleCount over the window size, at least 1. For a window size of
                // 300, 1000 samples give 3 + 1 = 4 pages, 900 give 3 + 1 - 1 = 3, and 0 gives 1.
                // ReadWindowSize must be nonzero.
                int pages = (int)(SampleCount / (ulong)ReadWindowSize) + 1;

                if (SampleCount % (ulong)ReadWindowSize == 0)
                {
                    pages--;
                }

                if (pages == 0)
                {
                    pages = 1;
                }
                return pages;
            }
        }

        public int SelectedSamplePage
        {
            get
            {
                // One-based page holding the start position, so start 600 with size 300 gives page
                // 3.
                return (int)(LeadReadWindow.StartPosition / (ulong)ReadWindowSize) + 1;
                
            }
        }

        public ulong SampleCount
        {
            get
            {
                return LeadReadWindow.SampleCount;
            }
        }

        private int SampleCapacity
        {
            get
            {
                return LeadReadWindow.SampleCapacity;
            }
        }

        public int ReadWindowSize
        {
            get
            {
                if (LeadReadWindow != null)
                {
                    return LeadReadWindow.Size;
                }
                else
                {
                    return readWindowDummy.Size;
                }
            }
        }

        public ulong ReadWindowStartPosition
        {
            get
            {
                return LeadReadWindow.StartPosition;
            }
            set
            {
                ulong startPosition = value;

                // Clamped to the last sample so the window never starts past the recorded data.
                if (startPosition >= SampleCount)
                {
                    startPosition = SampleCount > 0 ? SampleCount - 1 : 0;
                }
                // Writes the same clamped position to each signal, not only the lead.
                foreach (ITreeSignal signal in signals)
                {
                    signal.ReadWindow.StartPosition = startPosition;
                }
            }
        }

        #endregion Properties

        #region Methods

        public void ScrollSampleForward(int samples)
        {
            if (SampleCount == 0)
            {
                return; //no samples ==> no scrolling
            }

            // Limits the step so the window end stays within the data. With 1000 samples, size
            // 300, start 600 and a step of 200, the end would reach 1100, so the step becomes 1000
            // - 600 - 300 = 100. If no more than a window's worth remains, the step becomes 0.
            if (LeadReadWindow.StartPosition + (ulong)samples + (ulong)ReadWindowSize > SampleCount)
            {
                if (SampleCount - LeadReadWindow.StartPosition > (ulong)ReadWindowSize)
                {
                    samples = (int)(SampleCount - LeadReadWindow.StartPosition - (ulong)ReadWindowSize);
                }
                else
                {
                    samples = 0;
                }
            }

            ulong newStartPosition = LeadReadWindow.StartPosition + (ulong)samples;


            // Keeps the start inside the data; SampleCount is nonzero here because of the early
            // return.
            if (newStartPosition >= SampleCount)
            {
                newStartPosition = SampleCount - 1;
            }
            
            foreach (ITreeSignal signal in signals)
            {
                signal.ReadWindow.StartPosition = newStartPosition;
            }
        }

        public void ScrollSampleBackward(int samples)
        {
            ulong newStartPosition = LeadReadWindow.StartPosition;
            // Stops at sample 0 rather than letting the unsigned subtraction wrap around.
            if (newStartPosition >= (ulong)samples)
            {
                newStartPosition -= (ulong)samples;
            }
            else
            {
                newStartPosition = 0;
            }

            foreach (ITreeSignal signal in signals)
            {
                signal.ReadWindow.StartPosition = newStartPosition;
            }

        }

        public int ScrollPageForward()
        {
            int selectedPage = SelectedSamplePage;

            // On the last page the page number stays the same, but the start is still reset to
            // that page's boundary.
            if (selectedPage < SamplePages)
            {
                selectedPage++;
            }
            SetStartPositionToNewPage(selectedPage);
            return selectedPage;
        }

        public int ScrollPageBackward()
        {
            int selectedPage = SelectedSamplePage;
            if (selectedPage > 1)
            {
                selectedPage--;
            }
            SetStartPositionToNewPage(selectedPage);
            return selectedPage;
        }

        public void SetStartPositionToNewPage(int newSelectedPage)
        {
            ulong startPosition = CalculateStartPosition(newSelectedPage);
            
            foreach (ITreeSignal signal in signals)
            {
                signal.ReadWindow.StartPosition = startPosition;
            }
        }

        private ulong CalculateStartPosition(int newSelectedPage)
        {
            // A single page always starts at 0, whatever page was asked for.
            if (SamplePages == 1)
            {
                return 0;
            }

            if (newSelectedPage < 1)
            {
                newSelectedPage = 1;
            }
            else if (newSelectedPage > SamplePages)
            {
                newSelectedPage = SamplePages;
            }

            // The page is clamped to 1..SamplePages first, then page 3 with size 300 starts at (3
            // - 1) * 300 = 600.
            return (ulong)(newSelectedPage - 1) * (ulong)ReadWindowSize;
        } 

        #endregion Methods
    }
}
