/*
 * Holds fixed Guid values as static readonly fields, each named after a filter or mixer component,
 * so that other code can refer to these components through one shared identifier; the numbers are
 * used exactly as given and nothing here derives them.
 */
using System;

namespace BriteMex.SoundCardIO
{
    public static class FilterGuids
    {
        public static readonly Guid JALVETROSignalOutputFilter = new Guid(2484035607U, 63356, 17827, 180, 29, 67, 183, 180, 221, 53, 180);
        public static readonly Guid GNOPCMInputFilter = new Guid(3928980941U, 63715, 18764, 175, 139, 11, 102, 39, 7, 54, 183);
        public static readonly Guid JALVETROFirFilter = new Guid(918323402U, 58248, 19316, 164, 135, 100, 16, 6, 42, 65, 22);
        public static readonly Guid JALVETRORepeatFilter = new Guid(2517429962U, 47800, 18312, 164, 52, 160, 71, 52, 13, 130, 26);
        public static readonly Guid JALVETROSimpleMixer = new Guid(685687809, 27574, 17656, 179, 72, 70, 12, 104, 122, 154, 45);
    }
}
