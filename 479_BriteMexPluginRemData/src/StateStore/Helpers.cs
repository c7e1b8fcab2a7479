
/*
 * TM2Test converts each of the six listed test modalities to the TestType of the same name. Any
 * other value throws InvalidOperationException.
 */
namespace BriteMex.Plugin.Rem.Data.StateStore
{
	public static class Helpers
	{
		public static TestType TM2Test(Types.TestModality tm)
		{
			switch (tm)
			{
				case Types.TestModality.Unaided: return TestType.Unaided;
				case Types.TestModality.Occluded: return TestType.Occluded;
				case Types.TestModality.Aided: return TestType.Aided;
				case Types.TestModality.HIFeatNR: return TestType.HIFeatNR;
				case Types.TestModality.FreeStyle: return TestType.FreeStyle;
				case Types.TestModality.RECD: return TestType.RECD;
				default: throw new System.InvalidOperationException("TestModality doesn't have corresponding Test value");
			}
		}
	}
}
