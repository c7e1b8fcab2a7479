/*
 * Wraps one symbol control for binding. Content returns the control passed to the constructor,
 * which is null when the provider found no type. Height, Width and SymbolsId are plain settable
 * properties that raise no change notification here.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    public class XamlSymbolViewModel : ViewModelBase, IXamlSymbolViewModel
    {
        private SymbolBase _content;

        public double Height { get; set; }
        public double Width { get; set; }
        public StimulusLevelType SymbolsId { get; set; }
        public SymbolBase Content => this.GenerateContent();

        public XamlSymbolViewModel(SymbolBase xamlSymbol)
        {
            _content = xamlSymbol;
        }

        private SymbolBase GenerateContent()
        {
            return _content;
        }
    }
}
