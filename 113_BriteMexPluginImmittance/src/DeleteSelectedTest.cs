/*
 * Command that deletes the selected test through the facade obtained in UICommand's constructor;
 * unlike DeleteSelectedSubTest, it does not follow with a data refresh.
 */
namespace BriteMex.Plugin.Immittance
{
	using System.Windows.Forms;
	using FrameWorkFacade = BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter.FrameWorkFacadeAdapter;
    using Logic = BriteMex.Plugin.Immittance.Logic.Service;
    /// <summary>
    /// Summary description for DeleteSelectedTest.
    /// </summary>
    public class DeleteSelectedTest : UICommand
	{
		public DeleteSelectedTest (System.Windows.Forms.Control pAxTMView) : base (pAxTMView)
		{
		}

        public override void Execute()
        {
            frameworkFacade.DeleteSelectedTest();
        }
    }
}
