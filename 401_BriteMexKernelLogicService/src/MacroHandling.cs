namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// Handles a macro step.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The macro step event arguments.</param>
    public delegate void MacroStepEventHandler(object sender, MacroStepEventArgs e);
}
