/*
 * Command whose Execute passes straight to the facade's SwapEarResults; UICommand only stores the
 * control it receives.
 */
namespace BriteMex.Plugin.Immittance
{
    using FrameWorkFacade = BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter.FrameWorkFacadeAdapter;

	public class SwapEarResults : UICommand
	{

		public SwapEarResults (System.Windows.Forms.Control pAxTMView) : base (pAxTMView)
		{
		}

        public override void Execute()
        {
            frameworkFacade.SwapEarResults();
        }
    }
}
