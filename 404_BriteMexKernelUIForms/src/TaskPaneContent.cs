namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    /// What the kernel form's task pane shows. The process and the remote kernel name the same
    /// panes with the short names of another version; those are the aliases after the list.
    /// </summary>
    public enum TaskPaneContent
    {
        /// <summary>The pane is closed.</summary>
        None,
        /// <summary>The navigator: the plug-ins and their tests.</summary>
        Navigator,
        /// <summary>The control panel of the active test.</summary>
        ControlPanel,
        /// <summary>The control panel is chosen, but the pane is closed.</summary>
        HiddenControlPanel,
        /// <summary>The device of the active plug-in, for tests without a control panel.</summary>
        Hardware,
        /// <summary>The configuration wizard's pages.</summary>
        Wizard,

        Empty = None,
        PT = Navigator,
        CP = ControlPanel,
        Basic = ControlPanel,
        HiddenSecondary = HiddenControlPanel,
        MO = Hardware,
        Devices = Hardware,
        RT = Wizard,
    }
}
