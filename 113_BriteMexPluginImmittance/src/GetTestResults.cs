/*
 * Command behind the base strip's results button; Execute asks the facade singleton, fetched in
 * UICommand's constructor, to read test results from the device.
 */
namespace BriteMex.Plugin.Immittance
{
    using Logic = BriteMex.Plugin.Immittance.Logic.Service;
    using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;

	/// <summary>
	/// Summary description for GetTestResults.
	/// </summary>
	public class GetTestResults : UICommand
	{
		public GetTestResults (System.Windows.Forms.Control pAxTMView) : base (pAxTMView)
		{
		}

        public override void Execute()
        {
            frameworkFacade.GetTestResultsFromDevice();
        }
    }
}
