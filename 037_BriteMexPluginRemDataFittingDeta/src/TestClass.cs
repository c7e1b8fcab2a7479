/*
 * Builds a NAL-NL2 fitting-details object, wraps it in a TBlob200 as the first fitting rule
 * setting of a session, and passes that session to Converter.UpgradeFittingDetailsFromFormat200_X.
 */
using BriteMex.Data.RemHit.Rem200_2;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using BriteMex.Plugin.Rem.DataTypes;
using RemSession = BriteMex.Data.RemHit.Rem200_5.RemSession;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_5
{
    class TestClass
    {
        static void Test()
        {
            var fd = new FittingDetailsNalNl2();
            fd.NalNl2AppliedUcl = AppliedUcl.Yes;
            fd.NalNl2BandWidth = NalNl2BandWidth.WidthTwo32;
            fd.NalNl2BoneConduction = true;
            var tblob = new TBlob200();
            tblob.Object = fd;
            var session = new RemSession();
            session.FittingRuleSettings[0] = tblob;
            Converter.UpgradeFittingDetailsFromFormat200_X(session);
        }
    }
}
