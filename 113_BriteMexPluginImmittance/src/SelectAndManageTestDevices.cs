/*
 * Command behind the base strip's device button. Execute opens an ImmittanceConfigForm as a modal
 * dialog with handlers attached, so a disconnect request from the form marks the Logic service as
 * disconnecting.
 */
namespace BriteMex.Plugin.Immittance
{
    using System;
	using System.Windows.Forms;
    using BriteMex.Plugin.Immittance.UI.Forms;
    using BriteMex.Plugin;

	public class SelectAndManageTestDevices : UICommand
	{
        public SelectAndManageTestDevices(Control pAxTMView) : base(pAxTMView)
        {
        }

        public void ds_OnRequestDisconnect(object sender, EventArgs e)
        {
            Logic.Service.Instance().ConnectionState = ConnectionStates.Disconnecting;
            Logic.Service.Instance().SetConnectionState(ConnectionStates.Disconnecting);
        }

        /// <summary>
        /// Runs when the form raises OnDetach and removes handlers from the form's
        /// OnRequestDisconnect event; the sender must be the ImmittanceConfigForm.
        /// </summary>
        public void ds_OnDetach(object sender, EventArgs e)
        {
            ((ImmittanceConfigForm)sender).OnRequestDisconnect -= new EventHandler(ds_OnRequestDisconnect);
            ((ImmittanceConfigForm)sender).OnRequestDisconnect -= new EventHandler(ds_OnDetach);
        }

        public override void Execute()
        {
            ImmittanceConfigForm configForm = new ImmittanceConfigForm();
            configForm.OnRequestDisconnect += new EventHandler(ds_OnRequestDisconnect);
            configForm.OnDetach += new EventHandler(ds_OnDetach);
            // ShowDialog blocks until the user closes the form.
            configForm.ShowDialog();
        }

	}
}
