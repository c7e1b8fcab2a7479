/*
 * Turns a Zodiac session into a version-3 ImpedanceSession. It first applies the explicit
 * conversion to an Impedance100 session, then converts only the tympanometry tests whose test and
 * curve are both valid.
 */
namespace BriteMex.Data.Impedance100_3
{
	internal static class ConvertFrom100_ZodiLink
	{
	    internal static ImpedanceSession From_Impedance100_ZodiLink(Impedance100_Zodiac.TImpedanceSession imp_Z901)
	    {
	        return From_Impedance100((Impedance100.TImpedanceSession)imp_Z901);
	    }

	    private static ImpedanceSession From_Impedance100(Impedance100.TImpedanceSession imp1)
	    {
	        ImpedanceSession session = new ImpedanceSession();

	        for (int i = 0; i < imp1.TympTest.Count; ++i)
	        {
	            Impedance100.TTympTest t1 = imp1.TympTest[i];

	            if (!t1.IsValid())
	                continue;

	            if (!t1.ComplCrv.IsValid())
	                continue;

	            TympTest tt = ConvertFrom.FromTTympTest(t1);
	            // Tw is filled from the numeric value of the test's Result enum, converted to
	            // short.
	            tt.Tw = ConvertFrom.FromShortToDouble((short)t1.Result);
	            tt.DataLevel = 0;
	            // Every converted test gets the same fixed device name and data level 0.
	            tt.Device = "CYROTIA Zodiac 901";
	            session.TympTests.Add(tt);
	        }

	        return session;
	    }
	}
}
