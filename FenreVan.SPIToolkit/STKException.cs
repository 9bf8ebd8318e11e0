using System;

namespace FenreVan.SPIToolkit
{
    public class STKException : Exception
    {
        private string errorItem = "";
        private STKErrors errorID = STKErrors.UNSPECIFIED_ERROR;

        /// <summary>
        /// The message is built from the error ID, so it matches ErrorMessage for that ID and item.
        /// </summary>
        public STKException(STKErrors errorID, string errorItem)
            : base(STKException.ErrorMessage(errorID, errorItem))
        {
            this.errorItem = errorItem;
            this.errorID = errorID;
        }

        // Creates a new STKException with its Message property
        // initialized to the given message.
        public STKException(string message) : base(message) { }
        // Creates a new STKException with its Message and
        // InnerException property initialized to the given message and inner
        // exception respectively.
        public STKException(string message, Exception inner) : base(message, inner) { }

        public static string ErrorMessage(STKErrors errorID, string errorItem)
        {
            switch (errorID)
            {
                case STKErrors.UNKNOWN_DEVICE_SNR:
                    return "Unknown SPIToolkit serial number:" + errorItem;                    
                case STKErrors.UNSPECIFIED_ERROR:
                    return "SPIToolkit Error";
                // IDs without a text give an empty message.
                default: return "";
            }
        }


        public string ErrorItem
        {
            get { return errorItem; }
            set { errorItem = value; }
        }
        public STKErrors ErrorID
        {
            get { return errorID; }
            set { errorID = value; }
        }
    }
}
