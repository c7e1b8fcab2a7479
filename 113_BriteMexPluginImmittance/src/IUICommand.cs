namespace BriteMex.Plugin.Immittance
{
	/// <summary>
	/// A command a tool strip button carries in its Tag; a click executes it.
	/// </summary>
	public interface IUICommand
	{
		void Execute();
	}
}
