/*
 * String helpers: a whitespace test that can be called as an extension on a null string, and
 * random strings of upper-case letters and digits drawn from one shared generator.
 */
using System;
using System.Text;

namespace Zendeza.Framework.Utility
{
    public static class StringUtility
    {
        private const string randomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private static readonly Random random = new Random();

        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Random string of upper-case letters and digits, used to make names unique.
        /// </summary>
        public static string RandomString(int length)
        {
            var builder = new StringBuilder(length);
            // Random is not thread-safe, so all calls take the lock on the shared generator.
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    // Each character is picked by a random index into randomChars, and a length of
                    // zero gives an empty string.
                    builder.Append(randomChars[random.Next(randomChars.Length)]);
                }
            }
            return builder.ToString();
        }
    }
}
