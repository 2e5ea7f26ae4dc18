/*
 * Encrypts and decrypts short strings with a key tied to this machine's motherboard. ComputeHash
 * reads the first non-null baseboard serial number through WMI, then salts it and hashes it with
 * SHA-256. Encrypt and Decrypt each derive a 32-byte AES key from that hash, using fixed salt and
 * IV bytes. Text encrypted here can therefore be decrypted only on a machine that reports the same
 * serial. Encrypt and Decrypt must keep identical settings to stay compatible.
 */
using System;
using System.IO;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using QuickMail.DataModels;

namespace QuickMail.BusinessLogic
{
    internal static class CryptWorker
    {
        /// <summary>
        /// This is appended to the serial before hashing. Changing it changes every derived key, so
        /// previously stored ciphertext no longer decrypts.
        /// </summary>
        private const string Salt = "HASH_SALT_PLACEHOLDER";
        private static string ComputeHash()
        {
            // Stays empty, and is returned that way, when no baseboard object reports a serial.
            var serialNumber = string.Empty;
            using (var search = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard"))
            using (var information = search.Get())
                foreach (ManagementObject obj in information)
                {
                    // A null property is skipped and the next baseboard object is tried.
                    var value = obj["SerialNumber"];

                    if (value == null) continue;

                    using (var sha = SHA256.Create())
                    {
                        var inputBytes = Encoding.UTF8.GetBytes(value + Salt);
                        // The 32 hash bytes become 64 uppercase hex characters once BitConverter's
                        // dashes are removed below.
                        var hash = sha.ComputeHash(inputBytes);
                        // Convert the hash to a hex string
                        serialNumber = BitConverter.ToString(hash).Replace("-", String.Empty);
                    }
                    // Stops at the first usable serial, so only the first non-null entry in
                    // enumeration order determines the key.
                    break;
                }

            return serialNumber;
        }

        // Encrypt a string. Return a encrypted cipher Text
        public static string Encrypt(string plainText)
        {
            // Null and empty input both return an empty string rather than an encrypted empty
            // value, and Decrypt maps that result back to an empty string.
            if (string.IsNullOrEmpty(plainText)) return string.Empty;

            #region Settings

            // The IV must be 16 bytes to match Rijndael's default 128-bit block. These IV and salt
            // bytes must match the ones in Decrypt exactly.
            var initVectorBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
            byte[] saltValueBytes = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

            #endregion

            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Runs two SHA1 iterations over the machine hash and the salt. GetBytes(32) yields a
            // 256-bit key, which selects AES-256 with the default block size.
            var password = new PasswordDeriveBytes(ComputeHash(), saltValueBytes, "SHA1", 2);
            var keyBytes = password.GetBytes(32);


            byte[] cipherTextBytes;
            // Default PKCS7 padding rounds the output up to the next multiple of 16 bytes. For
            // example, 5 plaintext bytes become 16 cipher bytes, which is 24 Base64 characters.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC };
            using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        // FlushFinalBlock writes the padded last block. Reading the MemoryStream
                        // before this call would miss that block and leave the ciphertext
                        // undecryptable.
                        cryptoStream.FlushFinalBlock();
                        cipherTextBytes = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                    }
                }
            }

            symmetricKey.Clear();
            return Convert.ToBase64String(cipherTextBytes);
        }

        // DeCrypt a string. Return a DeCrypted clear string
        public static string Decrypt(string cipherText)
        {
            try
            {
                if (string.IsNullOrEmpty(cipherText)) return string.Empty;

                #region Settings

                byte[] initVectorBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");
                byte[] saltValueBytes = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

                #endregion

                // Invalid Base64 throws here and ends in the catch, which returns an empty string.
                var cipherTextBytes = Convert.FromBase64String(cipherText);

                var password = new PasswordDeriveBytes(ComputeHash(), saltValueBytes, "SHA1", 2);
                var keyBytes = password.GetBytes(32);

                var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC };
                // Padding makes the ciphertext at least as long as the plaintext, so this buffer
                // is big enough. byteCount trims off the unused tail.
                var plainTextBytes = new byte[cipherTextBytes.Length];
                int byteCount;
                using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
                {
                    using (var memoryStream = new MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            byteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                            memoryStream.Close();
                            cryptoStream.Close();
                        }
                    }
                }

                symmetricKey.Clear();
                return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
            }
            catch (Exception ex)
            {
                // Any failure, including data encrypted under another machine's key, is logged as
                // a warning and returned as an empty string. Callers cannot tell this apart from
                // empty input.
                StaticFields.Logger.Warn(" -- {0}.{1} -- {2}", typeof(CryptWorker).FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return string.Empty;
            }
        }
    }
}
