using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    /// <summary>
    /// Opens the "Oae.Logic" host with the business logic's endpoint, the address LogicClient (473)
    /// connects to (as 462's Creator opens "Oae.MeasurementData").
    /// </summary>
    public class Creator
    {
        public static Host CreateHost()
        {
            return new Host("Oae.Logic", typeof(BusinessLogicServer), new[] { typeof(IBusinessLogicServer) });
        }
    }
}
