/*
 * Graph-library text shape under a new name, adding no members.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf.Shapes
{
    using NorsaVel.GraphLibrary.Shape;

    public class ResizableTextShape : TextShape
    {

    }
}
