/*
 * This key validator applies KeyValidator's test-mode rules unchanged, with no overrides.
 */
namespace BriteMex.Plugin.Aud.Logic
{
	class ControllableKeyValidator : KeyValidator
	{
	}
}
