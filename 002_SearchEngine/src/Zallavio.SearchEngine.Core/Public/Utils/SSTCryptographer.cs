/*
 * Encrypt turns text into UTF-8 bytes, runs them through TripleDES and returns Base64, and Decrypt
 * reverses each step. A value decrypts only with the key string it was encrypted with. Both
 * directions build their algorithm through CreateAlgorithm, which keeps the two in step.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>
    /// Symmetric encryption of short settings (e.g. the SMTP password in configuration.xml): TripleDES keyed by the
    /// MD5 hash of a key string, Base64 text.
    /// </summary>
    public static class SSTCryptographer
    {
        /// <summary>
        /// Key string the one-argument overloads use, so a value written with Encrypt(text) must be
        /// read back with Decrypt(text).
        /// </summary>
        private const string defaultKey = "Zallavio.SearchEngine.SSTCryptographer";

        public static string Encrypt(string toEncrypt)
        {
            return Encrypt(toEncrypt, defaultKey);
        }

        public static string Encrypt(string toEncrypt, string key)
        {
            byte[] data = Encoding.UTF8.GetBytes(toEncrypt);
            using (TripleDES des = CreateAlgorithm(key))
            using (ICryptoTransform transform = des.CreateEncryptor())
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
        }

        public static string Decrypt(string cipherString)
        {
            return Decrypt(cipherString, defaultKey);
        }

        public static string Decrypt(string cipherString, string key)
        {
            byte[] data = Convert.FromBase64String(cipherString);
            using (TripleDES des = CreateAlgorithm(key))
            using (ICryptoTransform transform = des.CreateDecryptor())
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
        }

        private static TripleDES CreateAlgorithm(string key)
        {
            TripleDES des = TripleDES.Create();
            // MD5 yields 16 bytes, a length TripleDES accepts as its key.
            using (MD5 md5 = MD5.Create())
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            // ECB uses no IV, so the key alone is enough to decrypt.
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }
    }
}
