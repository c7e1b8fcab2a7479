using System;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    /// <summary>The transducer chosen in a manual-entry test options section (TestOptionsManualVmBase.TransducerChanged).</summary>
    public class TransducerChangedEventArgs : EventArgs
    {
        public TransducerChangedEventArgs(TransducerSelection transducerSelection)
        {
            TransducerSelection = transducerSelection;
        }

        public TransducerSelection TransducerSelection { get; private set; }
    }
}
