/*
 * Pairs a plotted HlPoint with a symbol object, kept apart from the HlPoint's own Symbol, which
 * this constructor leaves untouched.
 */
namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public struct SymbolPoint
    {
        public HlPoint Point
        {
            get; set;
        }
        public object Symbol
        {
            get; set;
        }
        public SymbolPoint(HlPoint point, object symbol): this()
        {
            Point = point;
            Symbol = symbol;
        }
    }
}
