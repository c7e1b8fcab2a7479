/*
 * Carries the actions whose measurement data changed; the given array is exposed as is.
 */
using System;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    public class MeasurementDataChangedEventArgs : EventArgs
	{
        internal MeasurementDataChangedEventArgs(IAction[] actions)
		{
			Actions = actions;
		}

        public IAction[] Actions { get; private set; }
	}
}
