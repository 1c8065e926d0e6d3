// Stand-in for the space in front of the handheld's RFID antenna: the tags the person put there (launcher `tags`), read by both reader stand-ins.
using System.Collections.Generic;
using System.Linq;

namespace StandIn.Devices
{
    public class FieldTag
    {
        public string Epc { get; set; }
        /// <summary>0-100, how close the tag is; the locate screen shows it.</summary>
        public int Distance { get; set; }
    }

    public static class RfidField
    {
        private static List<FieldTag> _tags = new List<FieldTag>();

        public static IReadOnlyList<FieldTag> Tags
        {
            get { lock (_tags) return _tags.ToList(); }
        }

        /// <summary>Puts these tags, and only these, in the field.</summary>
        public static void Put(IEnumerable<FieldTag> tags)
        {
            lock (_tags)
                _tags = tags.ToList();
        }
    }
}
