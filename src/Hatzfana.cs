/*
 * Disguises a short string as hex text and recovers it. Each character becomes one byte, a length
 * byte and 1 to 8 random padding bytes go in front, and every byte is shifted by a
 * key-and-SALT-derived offset. The result is hex-encoded with its CRC-32 appended. hatzfen encodes
 * and iHatzfen reverses it: it checks the CRC, strips it, unhexes, and undoes each offset with
 * subtraction. Both sides use the same offset rule, so K_KEY and SALT must match. The CRC table is
 * shared static state, built on first use.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace cyredex
{
    internal static class Hatzfana
    {
        /// <summary>
        /// Key bytes are read through an array k whose element 0 holds the key length and elements
        /// 1..length hold the key's characters, so k has length+1 slots.
        /// </summary>
        private static string K_KEY = "PLACEHOLDER_KEY";
        /// <summary>
        /// Eight values indexed by position % 8; each is reduced modulo the key length + 1 to pick
        /// an entry of k.
        /// </summary>
        private static byte[] SALT ={1,2,3,4,5,6,7,8};

        /**********************/
        /* Auxiliar functions */
        /**********************/
        private static string ConvertToHexString(UInt32 value)
        {
            // Produces "0x" plus exactly 8 lowercase hex digits, e.g. 26 becomes "0x0000001a".
            StringBuilder sb = new StringBuilder("0x");
            sb.Append(Convert.ToString((long)value, 16).PadLeft(8, '0'));
            return sb.ToString();
        }
        private static string ComputeChecksum(byte[] bytes)
        {
            try
            {
                // The table is built lazily on the first checksum and reused after that.
                if (crcTable == null)
                    initCrc32();

                // initialize the remainder
                UInt32 remainder = 0xFFFFFFFF;

                // do the x^k, x^(k-1) ... x^0 part
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Table-driven reflected CRC-32: the low byte of the running remainder is
                    // XORed with the input byte to pick the table entry.
                    byte index = (byte)((UInt32)(remainder & 0x000000FF) ^ bytes[i]);
                    remainder = (UInt32)((remainder >> 8) ^ crcTable[index]);
                }

                // The final complement and the removal of the "0x" prefix leave 8 lowercase hex
                // characters.
                string s = ConvertToHexString(~remainder);

                return s.Substring(2);
            }
            catch (Exception e)
            {
                // Any failure gives an empty string, which no 8-character CRC can equal.
                return "";
            }

        }
        /**
        * This function unhexifies the string and applies crc32 over it
        * (to obtain a short string which can be used inside a url encoding).
        */
        internal static string getCRC(string value)
        {
            // The CRC covers the decoded bytes, not the hex characters, so "0A" and "0a" give the
            // same CRC.
            byte[] bytes = fromHex(value);

            return ComputeChecksum(bytes);
        }
        /**
        * This function returns true if the crc found at the end of the string received
        * matches the string resulting of applying the crc function to the
        * rest of the string (apart from the last 8 bytes).
        */
        internal static bool checkCRC(string value)
        {
            try
            {
                // We substract the last 8 bytes.
                string s = value.Substring(0, value.Length - 8);
                // A value shorter than 8 characters makes Substring throw, so the catch returns
                // false.
                string crc = value.Substring(value.Length - 8);

                // Now we check the string with its crc.
                string r = getCRC(s);

                // The comparison is ordinal and case-sensitive, and getCRC always yields lowercase
                // digits, so an uppercase CRC suffix fails.
                return crc.Equals(r);
            }
            catch (Exception e) {
                return false;
            }
        }

        // The crc table.
        private static uint[] crcTable = null;

        /// <summary>
        /// Each of the 256 entries is the CRC of the single byte i, found by eight rounds of
        /// shift-right and conditional XOR with the reflected polynomial.
        /// </summary>
        private static void initCrc32()
        {
    	//Reversed CRC-32 polynomial
    	uint dwPolynomial = 0xEDB88320;
    	crcTable = new uint[256];
    	uint dwCrc;
    	
    	for(uint i = 0; i < crcTable.Length; i++) 
    	{
    		dwCrc = i;
    		for(int j = 8; j > 0; j--) 
    		{
    			if((dwCrc & 1) == 1) 
    			{
    				dwCrc = (dwCrc >> 1) ^ dwPolynomial;
    			}
    			else 
    			{
    				dwCrc >>= 1;
    			}
    		}
    		crcTable[i] = dwCrc;
    	}
        }

        /// <summary>
        /// Turns pairs of hex digits into bytes; "1F" gives 31. Newlines are removed first, and an
        /// odd length throws.
        /// </summary>
        internal static byte[] fromHex(string hex)
        {
            // We cannot allow invalid characters (like a \n)
            hex = hex.Replace("\n", "");


            // Obtain strlen
            int ll = hex.Length;

            // Oh oh... more string error handling
            if (ll % 2 > 0)
                throw new Exception("Invalid hex string.");


            // Number of bytes contained in hex string.
            byte[] rv = new byte[ll / 2];

            // Some temp variables.
            int y, s;
            // Yes char needs to be int to be able to handle x% 16 operations.
            int x = 0, z = 0;

            // Change to upper case. Just in case...
            hex = hex.ToUpper();

            while (x < ll)
            {
                y = (byte)hex[x];
                // After upper-casing, 'A'..'F' (65..70) minus 55 gives 10..15 and digits minus '0'
                // give 0..9.
                if (y > '9')
                    y -= 55;
                else
                    y -= '0';
                // The first character of each pair is the high nibble.
                s = y * 16;
                x++;
                y = (byte)hex[x];
                if (y > '9')
                    y -= 55;
                else
                    y -= '0';
                s += y;
                x++;
                rv[z] = (byte)s;
                z++;
            }

            // Return the output string.
            return rv;
        }
        /**
        * This function simply returns the object as a hex string.
        */
        internal static string toHex(byte[] data)
        {
            // Builds lowercase hex, two characters per byte.
            string theHex = "";
            for (int i = 0, j = data.Length; i != j; ++i)
            {
                byte b = data[i];
                // A byte below 16 prints as one digit, so a '0' is added first: 0x0f becomes "0f".
                if (b < 16)
                    theHex += "0";
                theHex += b.ToString("x");
            }

            return theHex;
        }



        /// <summary>
        /// Undoes hatzfen's offset for the byte at index n by subtracting the two key bytes that
        /// hatzfen added at that same index.
        /// </summary>
        private static byte subtraction(byte[] a,int n)
        {
            int resta;
            int k_temp = K_KEY.Length;
            int k_inc;
            byte valor;

            byte[] k = new byte[k_temp + 1];
            k[0] = (byte)k_temp;
            for (int i = 1; i <= k_temp; i++)
                k[i] = (byte)K_KEY[i - 1];

            //Primera resta
             resta = a[n];
            k_inc = (n) % 8;
            valor = SALT[k_inc];
            valor = (byte)(valor % (k_temp + 1));
            // A byte smaller than the key byte gets 256 added first, undoing hatzfen's mod-256
            // wrap: 5 with key byte 10 gives 261 - 10 = 251.
            if (resta < k[valor])
                resta += 256;
            resta -= k[valor];

            // The second key byte comes from the next SALT slot, wrapping from 7 back to 0, the
            // same way hatzfen picks it.
            k_inc = (k_inc + 1) % 8;
            valor = SALT[k_inc];
            valor = (byte)(valor % (k_temp + 1));

            if (resta < k[valor])
                resta += 256;
            resta -= k[valor];
            return (byte)resta;
        }

        /**
        * This function does the opposite of hatzfen.
        */
        internal static string iHatzfen(string hex)
        {

            byte[] a;

            byte[] chars;


            // Length of the message.
            int a_t;

            // Length of the whole buffer.
            int m;

            // Numbers of items in the unknown and automatic salt areas.
            int numUnknown;


            // Used in salt calculations.
            byte b;

            string s;

            try
            {
                // First check the CRC (and remove it from the string).

                if(!checkCRC(hex)) {
                    // An empty string means the CRC did not match or the input was shorter than 8
                    // characters.
                    return "";
                }

                // The 8 CRC characters are dropped before decoding so only the encoded buffer
                // remains.
                hex = hex.Substring(0, hex.Length - 8);

                // First we need to unhexify the string.
                a = fromHex(hex);

                // Work out the length of the whole buffer.
                m = a.Length;

                // Apply the first round.
                a_t = subtraction(a, 0);

                // Work out the first section salt length.
                numUnknown = m - a_t - 1;

                // This is the character array into wich we'll put the
                // message characters (inside a.
                chars = new byte[m];

                // Buffer layout is length byte, numUnknown padding bytes, then the message, so
                // message byte i (counting from 1) sits at index i + numUnknown.
                for (int i = 1; i <= a_t; i++)
                {
                    b = subtraction(a, (i + numUnknown));
                    // Add it to the array.
                    chars[i] = b;
                }

                // Each decoded byte becomes a char in the range 0 to 255, so only characters that
                // fit in one byte come back unchanged.
                char[] charsFinales = new char[a_t];

                for (int i = 0; i < a_t; i++)
                    charsFinales[i] = (char) chars[i+1];
                s = new string(charsFinales);

                return s;
            }
            catch (Exception e) {
                return e.Message;
            }
        }
        /**
        * This function hatzfens s and returns it as a hex string followed by its crc.
        */
        internal static string hatzfen(string s)
        {
            try
            {

                byte[] k, m, n;
                byte b, c;
                int i, j, l;

                // Allocate memory for k.
                int k_temp = K_KEY.Length;
                // Same k layout that subtraction builds; both must agree for decoding to work.
                k = new byte[k_temp + 1];
                k[0] = (byte)k_temp;
                for (int i2 = 1; i2 <= k_temp; i2++)
                    k[i2] = (byte)K_KEY[i2 - 1];


                // The length of the message
                l = s.Length;

                // The unknown salt is from 1 to 8 random characters (from 0 to 255),
                // enough to pad the message to a multiple of 8.

                j = l % 8;
                // Padding makes length plus padding a multiple of 8, with at least one byte:
                // length 3 gives 5, and length 8 gives 8.
                if (j == 0)
                    j = 8;
                else
                    j = 8 - j;

                // M holds the unknown salt (random chars) and n is an array which
                // holds the length, the salt and the message.
                m = new byte[j];

                // The padding is random, so the same input gives a different output on each call.
                using (RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider())
                    rnd.GetBytes(m);

                // One byte for the length, j for padding and l for the message.
                n = new byte[l + j + 1];

                // The first character of the string buffer will hold the length of the message
                n[0] = (byte)l;

                // The next j chars should be what we generated in the salt

                for (i = 0; i < j; i++)
                    n[i + 1] = m[i];

                // Dump the message into the buffer
                char[] chars = s.ToCharArray();
                // Each char is cast to a byte, which keeps only its low 8 bits.
                for (i = 0; i < l; i++)
                    n[j + 1 + i] = (byte)chars[i];
                //Se puede hacer perfectamente con bytes, no es necesario char.

                // Everything is ready to go. Go Go Go!
                for (i = 0; i <= j + l; i++)
                {
                    // Control character. Evaluates to a number from 0-7.
                    int controlCharacter = i % 8;

                    // The offset depends only on the index modulo 8, which lets subtraction
                    // rebuild it from the index alone.
                    b = SALT[controlCharacter];

                    b = (byte)(b % (k_temp + 1));
                    c = k[b];

                    // Increment the control character and operate it against 8 again
                    // (circular linked ring of 8)
                    controlCharacter = ((controlCharacter + 1) % 8);


                    b = SALT[controlCharacter];
                    b = (byte)(b % (k_temp + 1));
                    // The offset is the sum of the two key bytes, kept modulo 256.
                    c = (byte)((c + k[b]) % 256);
                    // This covers indexes 0 through j+l, so the length byte and the padding are
                    // shifted too, not just the message.
                    n[i] = (byte)((c + n[i]) % 256);
                }
                // We should call toHex and so-on here.

                string theHex = toHex(n);
                // Append the crc at the end.
                return theHex + getCRC(theHex);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
