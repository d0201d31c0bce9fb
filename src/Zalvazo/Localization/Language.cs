using System.Globalization;
using System.Threading;

namespace Zalvazo.Localization
{
    public static class Language
    {
        /// <summary>
        /// Makes the culture current on the calling thread, the UI culture included. With
        /// setDefaultThreadCulture, threads started afterwards begin with it too, so text read on a
        /// worker thread comes in the same language.
        /// </summary>
        public static void SetCulture(CultureInfo culture, bool setDefaultThreadCulture)
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            if (setDefaultThreadCulture)
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
        }
    }
}
