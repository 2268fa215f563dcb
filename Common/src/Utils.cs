using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public static class Utils
    {
        /// <summary>
        /// MD5 of the text as lower-case hex, the form in which teldalix_users stores passwords.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
