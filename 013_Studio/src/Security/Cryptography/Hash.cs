/*
 * Returns the MD5 or SHA-1 digest of a string's UTF-8 bytes as lowercase hex: 32 characters for
 * MD5, 40 for SHA-1. Null or empty input returns an empty string instead of the digest of empty
 * input.
 */
using System.Text;
using System.Security.Cryptography;

namespace Studio.Security.Cryptography
{
    public class Hash
    {
        public static string md5(string text) {
            if (text != null && text.Length > 0)
            {
                MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
                // Using UTF-8 means non-ASCII characters hash the same way as in other tools that
                // use UTF-8.
                byte[] bs = System.Text.Encoding.UTF8.GetBytes(text);
                bs = x.ComputeHash(bs);
                x.Dispose();
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                // Each byte becomes two hex digits, so 0x0A becomes "0a".
                foreach (byte b in bs)
                    s.Append(b.ToString("x2").ToLower());
                return s.ToString();
            }

            return string.Empty;
        }

        public static string sha1(string text)
        {
            if (text != null && text.Length > 0)
            {
                SHA1CryptoServiceProvider x = new SHA1CryptoServiceProvider();
                byte[] bs = System.Text.Encoding.UTF8.GetBytes(text);
                bs = x.ComputeHash(bs);
                x.Dispose();
                StringBuilder s = new StringBuilder();
                foreach (byte b in bs)
                {
                    s.Append(b.ToString("x2").ToLower());
                }
                return s.ToString();
            }

            return string.Empty;
        }
    }
}
