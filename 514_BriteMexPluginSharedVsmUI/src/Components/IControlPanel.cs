/*
 * Declares a connection-state callback delegate and the contract a control panel meets: a
 * connect-action event, connection and enable state, help lookup keys, sub-component accessors and
 * a form used for on-top mode.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Shared.Vsm.UI.Components
{
	public delegate void DelegateConnectionState(ConnectionState state);

	public interface IControlPanel
	{
		event ConnectActionEventHandler ConnectActionChanged;

		ConnectionState Connected { get; set; }

		bool PanelEnabled { get; set; }

		bool MediaKeysEnabled { get; set; }

		void AbortConnecting(bool abort);

		ConnectionStates ConnectionStates { get; set; }

		/// <summary>
		/// Write-only, so callers can set it but cannot read it back.
		/// </summary>
		bool SingleSpeaker { set; }

		ISignal Signal { get; }

		ISimulation Simulation { get; }

		IVolume Volume { get; }

		IMeasurement Measurement { get; }

		string HelpNamespace { get; set; }

    string HelpKeyword { get; set; }

		Form GetOnTopModeControl();
	}
}
