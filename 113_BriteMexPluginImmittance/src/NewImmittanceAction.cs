/*
 * Uses UICommand's parameterless constructor, so it holds no control or facade and calls the Logic
 * service directly.
 */
namespace BriteMex.Plugin.Immittance
{
    using FrameWorkFacade = BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter.FrameWorkFacadeAdapter;

	public class NewImmittanceAction : UICommand
	{

        public override void Execute()
        {
            Logic.Service.Instance().NewImmittanceAction();
        }

    }
}
