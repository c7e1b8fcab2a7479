namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    /// <summary>
    /// Represents the method that handles the Vu event of a VsmStateStore
    /// </summary>
    /// <param name="sender">The source of event</param>
    /// <param name="e">A VuEventArgs that contains the event data</param>
    public delegate void VuEventHandler(object sender, VuEventArgs e);
}
