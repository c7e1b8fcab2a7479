using System;

using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// Arguments for the action sent to the delegate
    /// </summary>
    public class MacroStepEventArgs : EventArgs
    {
        /// <summary/>
        internal MacroStepEventArgs( MacroStep macroStep )
        {
            // The constructor is internal, so only this assembly can raise macro-step events;
            // handlers receive the step as given.
            MacroStep = macroStep;
        }

        /// <summary/>
        public MacroStep MacroStep { get; private set; }
    }
}
