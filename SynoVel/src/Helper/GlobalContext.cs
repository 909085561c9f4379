/*
 * Holds one process-wide product key that any code in the assembly can read or replace, with no
 * checks.
 */
using Gallera.Licence;

namespace SynoVel.Helper
{
    internal static class GlobalContext
    {
        private static string _productKey;

        public static string ProductKey
        {
            get { return _productKey; }
            set { _productKey = value; }
        }
    }
}
