// Stand-in for the maker's library Belveza.Security (not obtainable): the password helpers the configuration classes call.
// Secrets are encrypted with AES and written as "[Encrypted:<base64>]", the form SysEnvironment recognises.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Belveza.Security
{
    public static class Utils
    {
        private const string Prefix = "[Encrypted:";
        private const string Suffix = "]";
        private static readonly byte[] Key = new Rfc2898DeriveBytes("Belveza.Ftp4Elo.Configuration", Encoding.UTF8.GetBytes("Ftp4EloSalt"), 1000).GetBytes(32);

        public static bool IsEncrypted(string value)
        {
            return value != null && value.StartsWith(Prefix, StringComparison.Ordinal) && value.EndsWith(Suffix, StringComparison.Ordinal);
        }

        public static string EncryptPassword(string value)
        {
            if (value == null) return null;
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(value);
                byte[] cipher;
                using (var enc = aes.CreateEncryptor()) cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                return Prefix + Convert.ToBase64String(all) + Suffix;
            }
        }

        public static string DecryptPassword(string value)
        {
            if (!IsEncrypted(value)) return value;
            byte[] all = Convert.FromBase64String(value.Substring(Prefix.Length, value.Length - Prefix.Length - Suffix.Length));
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, 16);
                aes.IV = iv;
                using (var dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
            }
        }
    }
}
