/*
 * Declares a parameterless delegate type that returns a bool.
 */
namespace BriteMex.Plugin.Rem.UI.Components
{
    public delegate bool IsAllEmptyDelegate();
}
