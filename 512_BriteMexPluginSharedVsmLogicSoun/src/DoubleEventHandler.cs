/*
 * Handler signature for events that carry one double value through EventArgs<double>.
 */
using System;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl{

	public delegate void DoubleEventHandler(object sender, EventArgs<double> e);
}
