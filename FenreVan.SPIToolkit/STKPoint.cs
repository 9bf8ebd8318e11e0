/*
 * Stores a time and a value pair as a sample point.
 */
namespace FenreVan.SPIToolkit
{
    public class STKPoint : ISTKPoint
    {
        #region ISTKPoint Members

        STKValueTime time;
        ISTKValue y;
               
        /// <summary>
        /// Keeps the results of Clone() instead of the arguments, so later changes to the caller's
        /// objects do not reach the point.
        /// </summary>
        public STKPoint(STKValueTime time, ISTKValue y)
        {
            this.time = time.Clone() as STKValueTime;
            this.y = y.Clone() as ISTKValue;
        }

        public ISTKValue Time
        {
            get { return time; }
        }

        public ISTKValue Y
        {
            get { return y; }
        }

        #endregion
    }
}
