/*
 * Treats two JsonItemSerial items as equal when their SerialNo values match, and hashes on
 * SerialNo so that hash codes agree with that equality.
 */
using JsonDataClass;
using System.Collections.Generic;

namespace RenlaLor.Helpers
{
    class ItemSerialComparer : IEqualityComparer<JsonItemSerial>
    {
        public bool Equals(JsonItemSerial x, JsonItemSerial y)
        {
            if (x.SerialNo == y.SerialNo)
            {
                return true;
            }

            return false;
        }

        public int GetHashCode(JsonItemSerial obj)
        {
            return obj.SerialNo.GetHashCode();
        }
    }
}
