/*
 * Declares an assembly-internal callback signature that receives a sender and MediaKeyEventArgs.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;

internal delegate void MediaKeyEventHandler(object sender, MediaKeyEventArgs e);
