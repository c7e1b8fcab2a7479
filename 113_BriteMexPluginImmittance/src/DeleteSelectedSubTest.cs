/*
 * Command that deletes the selected sub-test through the framework facade and then asks the Logic
 * service to refresh its data.
 */
namespace BriteMex.Plugin.Immittance
{
	using System.Windows.Forms;
	using FrameWorkFacade = BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter.FrameWorkFacadeAdapter;
	/// <summary>
	/// Summary description for DeleteSelectedSubTest.
	/// </summary>
	public class DeleteSelectedSubTest : UICommand
	{
		public DeleteSelectedSubTest (System.Windows.Forms.Control pAxTMView) : base (pAxTMView)
		{
		}

        public override void Execute()
        {
            frameworkFacade.DeleteSelectedSubTest();
            // Processes pending window messages after the delete, so they are handled before
            // UpdateData runs.
            Application.DoEvents();
            Logic.Service.Instance().UpdateData();
        }
	}
}
