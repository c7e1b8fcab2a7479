/*
 * Describes a symbol view model with an identifier, a settable width and height, a validity flag
 * and color accessors, and it raises property-change notifications.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Interface
{
    public interface IEmfSymbolVM : INotifyPropertyChanged
    {
        string SymbolId { get; }

        double Width { get; set; }

        double Height { get; set; }

        bool ValidSymbol { get; }

        void SetSymbolColor(Color color);

        Color GetSymbolColor();
    }
}
