using System.ComponentModel;

namespace FenreVan.SPIToolkit.PropertyGrid
{
    /// <summary>
    /// Lets a property grid expand a device into its properties.
    /// </summary>
    public class STKDeviceTypeConverter : ExpandableObjectConverter
    {
    }
}
