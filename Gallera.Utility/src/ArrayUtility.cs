/*
 * Converts between byte arrays and strings in several fixed ways and compares arrays; every method
 * is static and keeps no state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Gallera.Utility
{
    public static class ArrayUtility
    {
        /// <summary>
        /// Each byte becomes the char with the same code, so 0x41 gives 'A' and 0xE9 gives 'é'.
        /// </summary>
        public static string ToString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append((char)b);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Two uppercase digits per byte, so {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        public static string ToHex(this byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);

            foreach (byte b in bytes)
            {
                sb.AppendFormat(@"{0:X2}", b);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Bytes above 0x7F decode as '?' under ASCII.
        /// </summary>
        public static string ToHexForKeyId(this byte[] bytes)
        {
            return System.Text.Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Reads each byte as an ASCII character '0'–'9' or from 'A' on, turns it into its value
        /// and writes that as hex, so the bytes of "3F" give 3 and 15, then "3F".
        /// </summary>
        public static string ToHexCompatible(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length);

            foreach (byte b in bytes)
            {
                int val;
                if (b >= (byte) '0' && b <= (byte) '9')
                {
                    val = b - (byte) '0';
                }
                else
                {
                    val = b - (byte)'A' + 10;
                }
                sb.AppendFormat(@"{0:X1}", val);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each char is cast to one byte, keeping its low 8 bits; hex pairs are not parsed, so "AB"
        /// gives 0x41, 0x42.
        /// </summary>
        public static byte[] ByteArrayFromHexString(string hexString)
        {
            List<byte> list = new List<byte>();
            foreach (char c in hexString.ToCharArray())
            {
                list.Add((byte)c);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Different lengths give false at once; otherwise the loop stops at the first differing
        /// byte.
        /// </summary>
        public static bool IsEqual(byte[] hashBytes, byte[] secret)
        {
            if (hashBytes.Length != secret.Length) return false;

            for (int i = 0; i < hashBytes.Length; i++)
            {
                if (hashBytes[i] != secret[i]) return false;
            }

            return true;
        }
    }
}
