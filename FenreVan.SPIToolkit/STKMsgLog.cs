/*
 * Writes debug lines for outgoing commands and incoming response frames to MsgLog, each only while
 * its own static flag is set.
 */
using FenreVan.MessageLog;
using System.Text;

namespace FenreVan.SPIToolkit
{
    public static class STKMsgLog
    {
        static bool logOutCmds = false;
        static bool logInResponses = false;
        static StringBuilder strb = new StringBuilder();
        
        internal static void PostOutCommand(string cmd)
        {
            if(logOutCmds)
                MsgLog.PostMessage(EnumMessageType.Debug, "OUT:" + cmd, "");
        }

        /// <summary>
        /// Formats the four bytes of the frame at index i as hex, followed by the response's result
        /// code, in one shared builder cleared on each call.
        /// </summary>
        internal static void PostInResponseCommand(byte[] pakageData, uint i, RequestResponse response)
        {
            if (logInResponses)
            {
                strb.Remove(0, strb.Length);
                strb.AppendFormat("{0:X2} ", pakageData[i]);
                strb.AppendFormat("{0:X2} ", pakageData[i + 1]);
                strb.AppendFormat("{0:X2} ", pakageData[i + 2]);
                strb.AppendFormat("{0:X2} ", pakageData[i + 3]);
                strb.Append(response.ResultCode.ToString());
                MsgLog.PostMessage(EnumMessageType.Debug, "IN_RESP:" + strb, "");
            }
        }
    }
}
