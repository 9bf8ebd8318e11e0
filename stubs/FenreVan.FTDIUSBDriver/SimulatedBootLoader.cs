// Stand-in for the FTDI D2XX driver and the SPI Toolkit device: the toolkit's boot loader, which
// takes S-records at 115,200 baud.
using System.Globalization;

namespace FenreVan.FTDIUSBDriver
{
    internal class SimulatedBootLoader
    {
        private const byte ERROR_CHARACTER = 2, ERROR_FORMAT = 3, ERROR_CHECKSUM = 4;
        /// <summary>
        /// Address bytes of the record types S0..S9 (S4 does not exist).
        /// </summary>
        private static readonly int[] addressLength = { 2, 2, 3, 4, 0, 2, 3, 4, 3, 2 };
        private int dataBytes;
        private bool stopped;

        /// <summary>
        /// Takes one S-record and returns the reply: '.' for a good one, "\r\n Error # NN" for a
        /// bad one, and after the termination record (S7..S9) the count of data bytes taken (the
        /// host drops the '.', so the text after it is at least 27 characters long).
        /// Nothing is taken after an error or the termination.
        /// </summary>
        public string Take(string record)
        {
            if (stopped)
                return "";
            byte error = Check(record);
            if (error != 0)
            {
                stopped = true;
                return "\r\n Error # " + error.ToString("X2") + "\r\n";
            }
            int type = record[1] - '0';
            int count = int.Parse(record.Substring(2, 2), NumberStyles.HexNumber);
            if (type >= 1 && type <= 3)
                dataBytes += count - addressLength[type] - 1;
            if (type < 7)
                return ".";
            stopped = true;
            return ".\r\n Loaded 0x" + dataBytes.ToString("X6") + " data bytes\r\n";
        }

        /// <summary>
        /// Record: 'S', type, then hex bytes: count, address, data, checksum; the checksum makes
        /// the byte sum from count on 0xFF.
        /// </summary>
        private static byte Check(string record)
        {
            if (record[0] != 'S')
                return ERROR_CHARACTER;
            if (record.Length < 4 || record.Length % 2 != 0 || record[1] < '0' || record[1] > '9' || record[1] == '4')
                return ERROR_FORMAT;
            int sum = 0;
            for (int i = 2; i < record.Length; i += 2)
            {
                byte b;
                if (!byte.TryParse(record.Substring(i, 2), NumberStyles.HexNumber, null, out b))
                    return ERROR_CHARACTER;
                sum += b;
            }
            int count = int.Parse(record.Substring(2, 2), NumberStyles.HexNumber);
            if (count != record.Length / 2 - 2 || count < addressLength[record[1] - '0'] + 1)
                return ERROR_FORMAT;
            return (byte)((sum & 0xFF) == 0xFF ? 0 : ERROR_CHECKSUM);
        }
    }
}
