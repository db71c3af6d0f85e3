/*
 * Holds the values parsed from the registration reply; x and y are in hundredths of a world unit
 * and port is set to rid + 1000.
 */
using UnityEngine;

namespace com.main.engine
{
    public class RoomSettings
    {
        public int pid { get; set; }
        public short rid { get; set; }

        public int port { get; set; }

        public string name { get; set; }

        public short x { get; set; }
        public short y { get; set; }
        public byte skin { get; set; }
        public byte weapon { get; set; }
    }
}
