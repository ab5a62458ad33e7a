/*
 * Encrypts and decrypts strings with AES-CBC. The constructor derives one key, and each encryption
 * puts its own random IV in front of the cipher text so DecryptString can split it back off.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RenteNor.Encrypt
{
    /// <summary>
    /// AES-CBC with a key hashed (SHA256) from key and dir; output is Base64 of a random IV followed
    /// by the cipher text.
    /// </summary>
    public class Enc
    {
        private readonly byte[] aesKey;

        public Enc(string key, string dir)
        {
            // SHA256 always gives 32 bytes, so the key is AES-256 whatever the lengths of key and
            // dir.
            aesKey = SHA256.HashData(Encoding.UTF8.GetBytes(key + dir));
        }

        public string EncryptString(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                byte[] iv = aes.IV;
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
                byte[] all = new byte[iv.Length + cipher.Length];
                iv.CopyTo(all, 0);
                cipher.CopyTo(all, iv.Length);
                return Convert.ToBase64String(all);
            }
        }

        public string DecryptString(string text)
        {
            byte[] all = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                // The first 16 bytes are the IV that EncryptString wrote, and the rest is the
                // cipher text; input shorter than 16 bytes after Base64 decoding throws.
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), new ReadOnlySpan<byte>(all, 0, 16));
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
