/*
 * Declares an internal subclass of SiSiPoint that adds no members.
 */
using IxbeVel.Audiometry.SiSiModel.Interface;

namespace IxbeVel.Audiometry.GndSiSiDataStore
{
    internal class SiSiPointHelper : SiSiPoint
    {
    }
}
