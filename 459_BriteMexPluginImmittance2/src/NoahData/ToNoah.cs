/*
 * Builds the NOAH impedance session for one action: the ear is taken from the action's data type,
 * only that ear's tymp, reflex and ETFP tests are converted, and the domain session is converted
 * to the typed NOAH form.
 */
using BriteMex.Data.Impedance100_3;
using ToNoahToFromNoah = BriteMex.Plugin.Immittance2.Libraries.ToFromNoah.ToNoah;

namespace BriteMex.Plugin.Immittance2.NoahData
{
    internal static class ToNoah
    {
        internal static TImpedanceSessionNoah From(IAction action)
        {
            // The cast throws unless the measurement data is an ImmittanceData.
            var immData = (ImmittanceData) action.MeasurementData;
            var ear = Util.GetEar(action.ActionData.ActionId.DataType);
            var dataToSign = immData.GetDataFor(ear);

            ImpedanceSession impedanceSession = new ImpedanceSession()
            {
                DateOfMeasurement = dataToSign.DateOfMeasurement,
                TympTests = ToNoahToFromNoah.ToNoahTympTests(dataToSign.TympTests),
                ReflexTests = ToNoahToFromNoah.ToNoahReflexTest(dataToSign.ReflexTests),
                ETFPTests = ToNoahToFromNoah.ToNoahETFPTest(dataToSign.ETFPTests)
            };

            // Convert from domain to noah
            return impedanceSession.ConvertTyped();
        }
    }
}
