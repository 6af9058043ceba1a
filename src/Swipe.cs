/*
 * Parses magnetic-stripe swipe data and produces masked or hashed forms of the card account.
 * Device-specific sentinel characters are stored by setSentinels and mapped to the standard %, ;
 * and ? by normalize, while getAccount only looks for the standard sentinels, so device data must
 * be normalized before it is parsed. getAccount splits track 1 and track 2 and returns the
 * account, leaving the expiry and cardholder name in static fields for the caller to read
 * afterwards. getHashedAccount builds on getAccount, and the masking helpers shorten account
 * numbers for receipts and logs. All state is static and shared by every caller.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace cyredex
{
    internal class Swipe
    {
        public static readonly String T1_START = "%";
        public static readonly String T1_END = "?";

        public static readonly String T2_START = ";";
        public static readonly String T2_END = "?";

        /// <summary>
        /// Sentinels of the current device; they start as the standard values, so normalize changes
        /// nothing until setSentinels is called.
        /// </summary>
        public static string t1Start = T1_START;
        public static string t1End = T1_END;
        public static string t2Start = T2_START;
        public static string t2End = T2_END;

        /// <summary>
        /// Results of the most recent getAccount call; each call overwrites them, and billingName
        /// is reset to "" at its start.
        /// </summary>
        private static String account = null;
        internal static String expMMYY = null;
        internal static String billingName = "";
        internal static String swipeError = "Incomplete track data - please swipe again.";

        /// <summary>
        /// True only for data that starts with "%", contains no ";" after the first character and
        /// has its first "?" as the last character, e.g. "%B1234^NAME^2512?"; a null swipe ends in
        /// the catch and gives false.
        /// </summary>
        internal static bool isOnlyTrack1(string swipe)
        {
            try
            {
                if (swipe.StartsWith(T1_START))
                {
                    if (swipe.IndexOf(T2_START) > 0) return false;
                }
                return swipe.StartsWith(T1_START) && swipe.EndsWith(T1_END) && swipe.IndexOf(T1_END) == swipe.Length - T1_END.Length;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Method to set the track sentinel delimiters from the particular device being used
        /// </summary>
        /// <param name="devices">The device being used</param>
        internal static void setSentinels(Devices devices)
        {
            t1Start = devices.getTrack1Start();
            t1End = devices.getTrack1End();
            t2Start = devices.getTrack2Start();
            t2End = devices.getTrack2End();
        }

        /// <summary>
        /// Method to normalize the track characters in the swipe track data to the internal standard
        /// </summary>
        /// <param name="s">Swipe track data</param>
        internal static void normalize(ref String s)
        {
            // Each replacement runs only when the device sentinel differs from the standard one,
            // so standard data passes through untouched.
            if (!t1Start.Equals(T1_START)) s = s.Replace(t1Start, T1_START);
            if (!t1End.Equals(T1_END)) s = s.Replace(t1End, T1_END);
            if (!t2Start.Equals(T2_START)) s = s.Replace(t2Start, T2_START);
            if (!t2End.Equals(T2_END)) s = s.Replace(t2End, T2_END);
        }

        /// <summary>
        /// Method to switch an expiry date between YYMM and MMYY
        /// </summary>
        /// <param name="expDate">Expiry date</param>
        /// <returns>Expiry date</returns>
        private static String switchExpDate(String expDate)
        {
            // Swaps the first two characters with the next two, e.g. YYMM "2512" becomes MMYY
            // "1225"; null or shorter input is returned as is, and anything past four characters
            // is dropped.
            if (expDate == null || expDate.Length < 4) return expDate;
            return expDate.Substring(2, 2) + expDate.Substring(0, 2);
        }

        /// <summary>
        /// Obfuscate the account number before hashing
        /// </summary>
        private static String obfuscateCard(String s)
        {
            // Each step adds the next offset to the running position and takes it modulo the
            // current length, which grows by one per insert, then inserts the next character of
            // strJunk there; for 16 digits the positions are 14, then (14+9) % 17 = 6, then (6+12)
            // % 18 = 0, and so on for twelve inserts.
            int[] arrPlaces = new int[] { 14, 9, 12, 14, 18, 2, 3, 13, 17, 13, 12, 7 };
            int nextPlace;
            int lenAccount;
            String strJunk = "SALT_PLACEHOLDER";
            String strObChar;

            String result = s;

            nextPlace = 0;
            for (int i = 0; i < arrPlaces.Length; i++)
            {
                // An empty account makes this length zero, so the modulo throws and
                // getHashedAccount's catch returns "".
                lenAccount = result.Length;
                nextPlace += arrPlaces[i];
                nextPlace = nextPlace % lenAccount;
                strObChar = strJunk.Substring(i, 1);
                result = result.Insert(nextPlace, strObChar);
            }
            return result;
        }

        /// <summary>
        /// Mask and trucated an account number
        /// </summary>
        /// <param name="s">Account number</param>
        /// <returns>Masked account number</returns>
        internal static String maskAndTruncate(String s)
        {
            // Keeps the last four characters and left-pads with '*' to seven, e.g.
            // "4111111111111111" becomes "***1111".
            String str = CIPUtils.lastChars(s, 4);
            while (str.Length < 7) str = "*" + str;
            return str;
        }

        /// <summary>
        /// Truncate the account number if needed
        /// </summary>
        /// <param name="s">Account number</param>
        /// <returns>Account number</returns>
        internal static String truncateIfNeeded(String s)
        {
            // Masked input using 'X' is converted to '*', and anything that then starts with '*'
            // is shortened to its last four, e.g. "XXXXXXXXXXXX1111" becomes "***1111"; other
            // input is returned after the replacement only.
            String str = s.Replace('X', '*');
            if (str.StartsWith("*")) return maskAndTruncate(str);
            return str;
        }

        /// <summary>
        /// Method to mask up an account number
        /// </summary>
        /// <param name="s">Account Number</param>
        /// <returns>Masked account number</returns>
        internal static String maskAccount(String s)
        {
            try
            {
                // Blank values and values of ten characters or fewer are returned unmasked.
                if (CIPUtils.isBlank(s)) return s;
                if (s.Length <= 10) return s;
                String masked = "";
                int len = s.Length;
                if (len >= 6)
                {
                    masked = s.Substring(0, 6);
                    if (len > 10)
                    {
                        // Keeps the first six and last four characters and stars the rest, e.g. 16
                        // digits become "411111******1111".
                        for (int i = 6; i < len - 4; i++)
                        {
                            masked += "*";
                        }
                        masked += s.Substring(len - 4);
                    }
                }
                masked = truncateIfNeeded(masked);
                return masked;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        internal static String getHashedAccount(String swipe)
        {
            String account = getAccount(swipe);
            try
            {
                account = obfuscateCard(account);
                if (CIPUtils.isBlank(account)) return "";
                byte[] hash;
                using (SHA1 sha = SHA1.Create())
                    hash = sha.ComputeHash(Encoding.Default.GetBytes(account));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    sb.AppendFormat("{0:x2}", b);
                return sb.ToString();
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        internal static String getAccount(String swipe)
        {
            billingName = "";
            if (swipe == null || swipe.Length == 0)
            {
                account = "";
                return account;
            }
            String swipeString = swipe.ToUpper();
            String track1 = "";
            String track2 = "";
            // The sentinels may appear anywhere; if neither is present the whole input is treated
            // as a keyed account number and returned without validation.
            bool certain1 = swipe.IndexOf(T1_START) >= 0;
            bool certain2 = swipe.IndexOf(T2_START) >= 0;
            if (certain1)
            {
                //Find opening "%"
                if (!swipe.StartsWith(T1_START))
                {
                    // When data precedes the sentinel, four leading characters are skipped.
                    swipeString = swipe.Substring(4);
                }

            }
            else if (certain2)
            {
                //find opening ";"
                if (!swipe.StartsWith(T2_START))
                {
                    swipeString = swipe.Substring(4); //Skip over the 4 bad chars we received
                }
            }
            else
            {
                //Not track1 or track2
                account = swipe;
                return account;
            }

            int len;
            if (certain1)
            {
                //find the closing "?"
                track1 = swipeString.Substring(1);
                if (track1.StartsWith("B")) track1 = track1.Substring(1);

                len = track1.IndexOf(T1_END);
                // Each track must have a closing "?" past its first character, and track 1 must be
                // followed by a ";" track 2, otherwise the swipe error is thrown.
                if (len <= 0) throw (new Exception(swipeError));

                //find the ";" start of track2
                swipeString = track1.Substring(len + 1);
                track1 = track1.Substring(0, len);
                len = swipeString.IndexOf(T2_START);
                if (len < 0) throw (new Exception(swipeError));
                track2 = swipeString.Substring(len + 1);

                len = track2.IndexOf(T2_END);
                if (len <= 0) throw (new Exception(swipeError));
                track2 = track2.Substring(0, len);
            }
            else
            {
                //find the ";" start of track2
                len = swipeString.IndexOf(T2_START);
                // Without track 1, the ";" must be the first or second character.
                if (len != 0 && len != 1) throw (new Exception(swipeError));
                track2 = swipeString.Substring(len + 1);
                if (track2.StartsWith("B")) track2 = track2.Substring(1);

                len = track2.IndexOf(T2_END);
                if (len <= 0) throw (new Exception(swipeError));
                track2 = track2.Substring(0, len);
            }

            //find the "=" ending accound no. - beginning to mm/yy
            len = track2.IndexOf("=");
            if (len <= 0) throw (new Exception(swipeError));
            swipeString = track2.Substring(0, len);
            expMMYY = switchExpDate(track2.Substring(len + 1, 4));

            if (track1 != null && track1.Length > 0)
            {
                //see if billing name present
                len = track1.IndexOf("^");
                if (len < 0) throw (new Exception(swipeError));
                String strBilling = track1.Substring(len + 1);
                len = strBilling.IndexOf("^");
                if (len < 0) throw (new Exception(swipeError));
                strBilling = strBilling.Substring(0, len);
                strBilling = strBilling.Trim();
                len = strBilling.IndexOf("/");
                if (len > 0) strBilling = strBilling.Substring(len + 1) + " " + strBilling.Substring(0, len);
                billingName = strBilling;
            }

            account = swipeString;
            // Both the expiry and the account must be numeric, or the swipe error is thrown after
            // the static fields have already been updated.
            if (!CIPUtils.isNumeric(expMMYY)) throw (new Exception(swipeError));

            if (!CIPUtils.isNumeric(account)) throw (new Exception(swipeError));
            return account;
        }
    }
}
