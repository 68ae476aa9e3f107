/*
 * Checks a license key against a website address and product name and reports whether use is
 * permitted. ValidateRequest reads three values from HTTP request headers and hands them, with the
 * key, through ValidateLicense to EvaluateLicense. EvaluateLicense parses the key through
 * ParseLicense and Decode. Decode turns hex pairs into bytes, checks a trailing digit, and undoes
 * a rotating per-byte shift with DecodeByte. The fields counter, licensedSite and licensedDetails
 * are shared state that each evaluation overwrites, and Status and Details return what the last
 * evaluation left there.
 */
using System;
using System.Text;

namespace LicenseValidation
{
    internal class LicenseValidator
    {
        private string licensedSite = "";
        private string[] licensedDetails;
        internal static int BaseShift = 6;
        internal static int InitialCounter = 10;
        private int shift = 7;
        private int counter = 0;

        internal string Status()
        {
            return licensedSite;
        }

        internal string[] Details()
        {
            return licensedDetails;
        }

        private string Decode(string encoded)
        {
            try
            {
                // Restarts the shift sequence for each key; DecodeByte increments before use, so
                // the first byte is shifted by shift plus 11.
                counter = InitialCounter;
                // The last character is a decimal check digit; a non-digit throws and the catch
                // returns null.
                int checkDigit = short.Parse(encoded.Substring((encoded.Length - 1), 1));
                // Two hex characters per byte, excluding the check digit, so a 9-character key
                // yields 4 bytes.
                byte[] bytes = new byte[(encoded.Length - 1) / 2];
                char[] chars = new char[bytes.Length];
                int sum = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = (byte)int.Parse(encoded.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                    // The check sum uses the raw bytes before unshifting; a sum of 1234 requires
                    // check digit 4.
                    sum += bytes[i];
                    bytes[i] = DecodeByte(bytes[i]);
                }
                if ((sum % 10) != checkDigit)
                    return null;
                Encoding.ASCII.GetDecoder().GetChars(bytes, 0, bytes.Length, chars, 0);
                return new string(chars);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal bool ValidateRequest(Microsoft.AspNetCore.Http.HttpRequest request, string licenseKey)
        {
            string product = (string)request.Headers["RomroJPArK368Gh8Pim"];
            string websiteAddress = (string)request.Headers["bIAwA6XC222vkAhbnaO"];
            string defaultProduct = (string)request.Headers["eaHenCtluqrWHfbf8C8"];
            return ValidateLicense(websiteAddress, product, licenseKey, defaultProduct);
        }

        internal bool ValidateLicense(string websiteAddress, string product, string licenseKey, string defaultProduct)
        {
            bool allowTrial = true;
            return EvaluateLicense(websiteAddress, product, allowTrial, licenseKey, defaultProduct);
        }

        internal bool EvaluateLicense(string websiteAddress, string product, bool allowTrial, string licenseKey, string defaultProduct)
        {
            bool valid = false;
            // When parsing fails, licensedSite and licensedDetails keep whatever an earlier call
            // left, starting from "" and null.
            string[] parts = ParseLicense(licenseKey);
            if (parts != null)
            {
                licensedSite = parts[0];
                licensedDetails = parts[1].Split(',');
            }
            if (licensedSite == "##TRIAL_KEY##")
            {
                try
                {
                    string[] dateParts = licensedDetails[0].Split('-');
                    // Expects at least four hyphen-separated parts, read as day, month and year
                    // from parts 1 to 3; anything missing or non-numeric lands in the catch and
                    // yields false.
                    DateTime expiry = new DateTime(int.Parse(dateParts[3]), int.Parse(dateParts[2]), int.Parse(dateParts[1]));
                    licensedSite = "##TRIAL_KEY##";
                    licensedDetails = new string[]{
                        "Trial, expires on " + expiry.ToShortDateString()
                    };
                    // The comparison is strict, so a trial stays valid through its expiry day.
                    if (expiry < DateTime.Today)
                        valid = false;
                    else
                        valid = true;
                }
                catch (Exception)
                {
                    valid = false;
                }
            }
            else
            {
                // ValidateLicense always passes allowTrial true; a null product or websiteAddress
                // throws here.
                if (allowTrial && (product.Equals(defaultProduct) || websiteAddress.Equals("AspNet") || product.Equals("MvcWebpages")
                    || product.Equals("")))
                {
                    licensedSite = "##TRIAL_KEY##";
                    licensedDetails = new string[] { "Trial, expires on +99 days" };
                    valid = true;
                }
                else
                {
                    if (parts != null)
                    {
                        // A blanket license sets valid, but the site matching below still runs and
                        // can only add validity.
                        if (licensedSite.Equals("All Websites") && licensedDetails[0].Equals("Any Software"))
                        {
                            valid = true;
                            licensedSite = "All Websites";
                            licensedDetails[0] = "Any Software";
                        }
                        // Requiring length over 1 keeps a bare "*" from counting as a wildcard;
                        // "*.abc.org" matches "shop.abc.org" by suffix.
                        bool leadingWildcard = licensedSite.StartsWith("*") && licensedSite.Length > 1;
                        bool trailingWildcard = licensedSite.EndsWith("*") && licensedSite.Length > 1;
                        if (licensedSite.ToLower().Equals(websiteAddress.ToLower())
                            || licensedSite.ToLower().Equals("www." + websiteAddress.ToLower())
                            || websiteAddress.ToLower().Equals("www." + licensedSite.ToLower())
                            || (leadingWildcard && websiteAddress.ToLower().EndsWith(licensedSite.Substring(1)))
                            || (trailingWildcard && websiteAddress.ToLower().StartsWith(licensedSite.Substring(0, licensedSite.Length - 1))))
                            {
                            for (int i = 0; i < licensedDetails.Length; i++)
                            {
                                // The product must appear in the comma-separated details list,
                                // unless that list contains "Any Software".
                                if (licensedDetails[i].Equals(product) || licensedDetails[i].Equals("Any Software"))
                                    valid = true;
                            }
                        }
                    }
                }
            }

            return valid;
        }

        internal string[] ParseLicense(string licenseKey)
        {
            string decoded = Decode(licenseKey);
            if (decoded == null)
                    return null;
            // Exactly one '|' is required: the site before it, the comma list after it.
            string[] parts = decoded.Split('|');
            if (parts.Length != 2)
                    return null;
            return parts;
        }

        /// <summary>
        /// Shares counter with DecodeByte and inverts it within the 95 printable codes from 32: 65
        /// with shift 7 and counter 11 gives (33+18)%95+32 = 83, and decoding 83 returns 65.
        /// </summary>
        private byte EncodeByte(byte value)
        {
            counter += 1;
            // counter cycles through 0 to 20.
            if (counter > 20)
                counter = 0;
            return (byte)(((value - 32 + shift + counter) % 95) + 32);
        }

        private byte DecodeByte(byte value)
        {
            counter += 1;
            if (counter > 20)
                counter = 0;
            int result = value;
            result -= 32;
            result -= (shift + counter);
            // Wraps negative results back into the 95-code range: 40 with offset 18 gives 8-18 =
            // -10, then 85, then 117.
            if (result < 0)
                result = 95 + result;
            result += 32;
            return (byte)result;
        }
    }
}
