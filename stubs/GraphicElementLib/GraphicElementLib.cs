// Stand-in for the native GraphicElementLib type library: the element enums the graph-control wrappers pass through.
namespace GraphicElementLib
{
    /// <summary>Horizontal alignment of a table cell or element.</summary>
    public enum TAlignH
    {
    }

    /// <summary>Vertical alignment of a table cell or element.</summary>
    public enum TAlignV
    {
    }

    /// <summary>Line style of a curve.</summary>
    public enum TLineStyle
    {
    }

    /// <summary>Ear side a graph shows.</summary>
    public enum TSide
    {
    }

    /// <summary>Symbol drawn at a curve point.</summary>
    public enum TSymbolType
    {
    }
}
