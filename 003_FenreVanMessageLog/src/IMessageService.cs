using System.Windows.Forms;

namespace FenreVan.MessageLog
{
    /// <summary>
    /// Explicit values keep each kind's number stable if members are reordered.
    /// </summary>
    public enum EnumMessageType
    {
        Error=0,
        Message=1,
        Warning=2,
        Debug=3
    }

    public interface IMessageService
    {
        void Add(EnumMessageType enumMessageType, string message, string versionInfo, string additionalInfo);
    }
}
