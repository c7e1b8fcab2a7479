namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	/// <summary>
	/// Allows a collection to be cleared and refilled element by element.
	/// </summary>
	public interface IModify
	{
		/// <summary>
		/// Removes all elements.
		/// </summary>
		void Clear();

		/// <summary>
		/// Adds the given element.
		/// </summary>
		/// <param name="value">The element to add.</param>
		void Add(object value);

		/// <summary>
		/// Gets a sample element of the collection's element type.
		/// </summary>
		object TypeElement { get; }
	}
}
