using System;

namespace FenreVan.SPIToolkit
{
    #region interfaces
    /// <summary>
    /// A sample value or time that can be missing.
    /// </summary>
    public interface ISTKValue : ICloneable
    {
        double Value { get; }
        bool Missing { get; }
        void SetMissing();
        void Copy(ISTKValue val);
        ISTKValue[] MakeVector(int capacity);
        ISTKValue MakeMissingValue();
    }

    public interface ISTKPoint
    {
        ISTKValue Time { get; }
        ISTKValue Y { get; }
    }
    #endregion
}
