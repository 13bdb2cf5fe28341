/*
 * Computes an 8-bit table-driven checksum. The static constructor fills a 256-entry table once,
 * and ComputeChecksum8 folds each byte through that table, starting from 0xFF.
 */
using System.Runtime.CompilerServices;

namespace Bravora.Core.Utils
{
    public static class CrcHelper
    {
        private static readonly byte[] Table = new byte[256];
        private const byte Poly = 49;

        static CrcHelper()
        {
            for (int i = 0; i < 256; ++i)
            {
                int temp = i;
                for (int j = 0; j < 8; ++j)
                {
                    if ((temp & 0x80) != 0)
                    {
                        // Bits above the eighth are dropped by the byte cast below, and Table[0]
                        // stays 0 because no top bit is ever set.
                        temp = (temp << 1) ^ Poly;
                    }
                    else
                    {
                        temp <<= 1;
                    }
                }

                Table[i] = (byte) temp;
            }
        }

        public static byte ComputeChecksum8(this byte[] bytes)
        {
            byte crc = 0xFF;
            // Null or empty input returns the start value 0xFF. A single byte 0xFF gives
            // Table[0xFF ^ 0xFF] = Table[0] = 0.
            if (bytes != null && bytes.Length > 0)
            {
                foreach (byte b in bytes)
                {
                    crc = Table[crc ^ b];
                }
            }

            return crc;
        }
    }
}
