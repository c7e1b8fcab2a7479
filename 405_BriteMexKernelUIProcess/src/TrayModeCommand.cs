/*
 * Asks the tray controller to switch the application into tray mode.
 */
namespace BriteMex.Kernel.UI.Process
{
    class TrayModeCommand : CommandBase
    {
        #region Overrides

        public override void Invoke()
        {
            TrayControlSingleton.Instance.RequestTrayMode(true);
        }

        #endregion
    }
}
