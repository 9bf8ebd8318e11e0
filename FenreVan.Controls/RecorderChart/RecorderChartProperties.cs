/*
 * Wraps the main recorder chart for a property grid, so users can edit its title, style, legend,
 * save style and axis settings. Every property holds no value of its own: the getter and setter
 * forward straight to the same member of RecorderChartFactory.MainChart. The Category and
 * Description attributes group the entries and supply their help text.
 */
using System.ComponentModel;

namespace FenreVan.Controls.RecorderChart
{
    /// <summary>
    /// This file contains the properties come from the chart
    /// to be shown in the propertyDisplay
    /// </summary>

    public class RecorderChartProperties
    {
        public RecorderChartProperties()
        {
        }
        
        /// <summary>
        /// The chart is fetched from the factory on every access rather than cached, so a replaced
        /// MainChart takes effect at once; if MainChart is null, any property get or set throws a
        /// NullReferenceException.
        /// </summary>
        private IChart Chart
        {
            get
            {
                return RecorderChartFactory.MainChart;
            }
        }

        /// <summary>
        /// Properties sharing a Category string appear together under one heading in the grid.
        /// </summary>
        [Category("Pane settings"), Description("Sets the chart title.")]
        public string Title
        {
            get { return Chart.Title; }
            set { Chart.Title = value; }
        }

        [Category("Pane settings"), Description("Sets the chart appearance.")]
        public ChartStyle ChartStyle
        {
            get { return Chart.ChartStyle; }
            set { Chart.ChartStyle = value; }
        }
              
        [Category("Pane settings"), Description("Sets legend visibility.")]
        public bool ShowLegend
        {
            get { return Chart.ShowLegend; }
            set { Chart.ShowLegend = value; }
        }
              
        [Category("Pane settings"), Description("Sets the chart appearance for graphic export.")]
        public SaveStyles SaveStyle
        {
          get { return Chart.SaveStyle; }
          set { Chart.SaveStyle = value; }
        }

        /// <summary>
        /// Forwarded as given: no range check is made here, so zero or negative factors reach the
        /// chart unchanged.
        /// </summary>
        [Category("X axis settings"), Description("Sets the factor for the time base.")]
        public double CustomScale
        {
            get { return Chart.CustomScale; }
            set { Chart.CustomScale = value; }
        }

        [Category("X axis settings"), Description("Sets the X axis name.")]
        public string CustomName
        {
            get { return Chart.CustomName; }
            set { Chart.CustomName = value; }
        }

        [Category("Y axis settings"), Description("Sets the Y axis name.")]
        public string YAxisName
        {
            get { return Chart.YAxisName; }
            set { Chart.YAxisName = value; }
        }
 
        [Category("Y axis settings"), Description("Sets the Y axis limitation mode.")]
		    public bool YAxisLimitsAutomatic
		    {
			      get { return Chart.YAxisLimitsAutomatic; }
			      set { Chart.YAxisLimitsAutomatic = value; }
		    }

        /// <summary>
        /// The lower and upper limits are forwarded independently; nothing here enforces that the
        /// lower value stays below the upper one.
        /// </summary>
        [Category("Y axis settings"), Description("Sets the value for the lower Y axis limitation.")]
        public double YAxisLowLimit
        {
            get { return Chart.YAxisLowLimit; }
            set { Chart.YAxisLowLimit = value; }
        }

        [Category("Y axis settings"), Description("Sets the value for the upper Y axis limitation.")]
        public double YAxisHighLimit
        {
            get { return Chart.YAxisHighLimit; }
            set { Chart.YAxisHighLimit = value; }
        }

        [Category("X axis settings"), Description("Sets the X axis unit.")]
        public XAxisUnits XAxisUnit
        {
            get { return Chart.XAxisUnit; }
            set { Chart.XAxisUnit = value; }
        }

        /// <summary>
        /// Browsable(false) keeps this entry out of the property grid, so users never see or edit
        /// it.
        /// </summary>
        [Category("Trigger"), Browsable(false), Description("Selects the source signal for the trigger.")]
        public string TriggerSignal
        {
			get { return "deviceId.signalID"; }
			set { }
        }
   }
}
