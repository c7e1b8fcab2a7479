namespace BriteMex.Plugin
{
	public interface IPrintable : IViewOptions
	{
		/// <summary>
		/// The result is typed as object, so callers must cast it to the type they expect.
		/// </summary>
		object GetPrintable(); // returns Noah3TaskPane and all derived classes
	}
}
