// Stand-in for the maker's library Belveza.Security (not obtainable): the password helpers the configuration classes call,
// self-signed certificates and strong passwords. Secrets are encrypted with AES and written as "[Encrypted:<base64>]", the form SysEnvironment recognises.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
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

    public static class CertificateTools
    {
        /// <summary>A self-signed certificate with its private key, valid from now for the given days (made with BouncyCastle).</summary>
        public static X509Certificate2 CreateSelfSignedCertificate(string subjectName, int keySize, int validityDays)
        {
            // Mono cannot read back some RSA keys from a PFX (depending on how their numbers encode): such a key is made anew.
            while (true)
            {
                X509Certificate2 certificate = Create(subjectName, keySize, validityDays);
                if (certificate.HasPrivateKey && new X509Certificate2(certificate.Export(X509ContentType.Pfx, "check"), "check").HasPrivateKey)
                    return certificate;
                certificate.Dispose();
            }
        }

        private static X509Certificate2 Create(string subjectName, int keySize, int validityDays)
        {
            var random = new Org.BouncyCastle.Security.SecureRandom();
            var keyGenerator = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            keyGenerator.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(random, keySize));
            var keys = keyGenerator.GenerateKeyPair();

            var name = new Org.BouncyCastle.Asn1.X509.X509Name("CN=" + subjectName);
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            generator.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ProbablePrime(64, random));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddMinutes(-5));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(validityDays));
            generator.SetPublicKey(keys.Public);
            var certificate = generator.Generate(new Org.BouncyCastle.Crypto.Operators.Asn1SignatureFactory("SHA256WithRSA", keys.Private, random));

            var store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
            store.SetKeyEntry(subjectName, new Org.BouncyCastle.Pkcs.AsymmetricKeyEntry(keys.Private), new[] { new Org.BouncyCastle.Pkcs.X509CertificateEntry(certificate) });
            using (var stream = new System.IO.MemoryStream())
            {
                store.Save(stream, new char[0], random);
                return new X509Certificate2(stream.ToArray(), string.Empty, X509KeyStorageFlags.Exportable);
            }
        }
    }

    public class PasswordGenerator
    {
        private const string Lower = "abcdefghijkmnopqrstuvwxyz";
        private const string Upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string Digits = "23456789";
        private const string Symbols = "!#$%&*+-=?@_";
        private readonly int m_length;

        private PasswordGenerator(int length)
        {
            m_length = Math.Max(length, 4);
        }

        /// <summary>A generator of passwords with lower and upper case letters, digits and symbols.</summary>
        public static PasswordGenerator StrongPassword(int length)
        {
            return new PasswordGenerator(length);
        }

        public string Generate()
        {
            string all = Lower + Upper + Digits + Symbols;
            var chars = new char[m_length];
            using (var rng = RandomNumberGenerator.Create())
            {
                string[] sets = { Lower, Upper, Digits, Symbols };
                for (int i = 0; i < m_length; i++)
                {
                    string set = i < sets.Length ? sets[i] : all;
                    chars[i] = set[Next(rng, set.Length)];
                }
                for (int i = m_length - 1; i > 0; i--)
                {
                    int j = Next(rng, i + 1);
                    char c = chars[i]; chars[i] = chars[j]; chars[j] = c;
                }
            }
            return new string(chars);
        }

        private static int Next(RandomNumberGenerator rng, int max)
        {
            var b = new byte[4];
            rng.GetBytes(b);
            return (int)(BitConverter.ToUInt32(b, 0) % (uint)max);
        }
    }
}
