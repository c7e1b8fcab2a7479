/*
 * Read-write checked state that AddTabGroupToggleButton accepts as a toggle button's handler.
 */
namespace Jalvetro.Framework.ClientShell.Interface.Ribbon;

public interface IHandleIsChecked
{
    bool IsChecked { get; set; }
}
