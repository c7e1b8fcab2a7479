/*
 * Lists the two Etfp opening table kinds; the first is fixed at zero.
 */
namespace IxbeVel.Immittance.Reporting.Etfp
{
    public enum EtfpOpeningTableType
    {
        OtoflexEtfpOpeningTable = 0,
        EtfpOpeningTable
    }
}
