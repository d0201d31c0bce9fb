using System;
using System.Diagnostics;

namespace Zalvazo.Internet
{
    public static class Url
    {
        /// <summary>
        /// Hands the address to the shell, which opens it in the default browser; a failure is
        /// swallowed so that a click never crashes the program.
        /// </summary>
        public static void Launch(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception)
            {
            }
        }
    }
}
