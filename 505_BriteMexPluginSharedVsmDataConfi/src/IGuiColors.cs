/*
 * Read-only colour lookup by GuiElement, with Length giving its size.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using System.Drawing;

    public interface IGuiColors
    {
        Color this[GuiElement elementId] { get; }

        int Length { get; }
    }
}
