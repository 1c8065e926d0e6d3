using System;
using System.Linq;

namespace RenlaLor.Helpers
{
    public static class ValidateHelper
    {
        /// <summary>
        /// An EPC is read from the tag's memory in 16-bit words, so it is a non-empty run of hex
        /// digits whose length is a multiple of 4 (24 digits for a 96-bit EPC).
        /// </summary>
        public static bool ValidateEPC(this string epc)
        {
            return !string.IsNullOrEmpty(epc) && epc.Length % 4 == 0 && epc.All(Uri.IsHexDigit);
        }
    }
}
