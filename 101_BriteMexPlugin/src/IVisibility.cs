/*
 * Looks up the visibility of an item by string identifier.
 */
namespace BriteMex.Plugin
{
	public interface IVisibility
	{
		Visibility GetVisibility(string identifier);
	}
}
