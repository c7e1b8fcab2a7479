using BriteMex.Drivers;

namespace BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice
{
	/// <summary>
	/// Base of the commands that only the REM side of the Sparc/Dragonfly device understands.
	/// </summary>
	public abstract class SparcRemCommand : CommonCommand
	{
	}
}
