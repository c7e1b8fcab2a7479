/*
 * Abstract stub of the symbol view model whose members hold no state: the identifier is null, the
 * sizes read zero, setters discard values and validity is false.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Interface
{
    internal abstract class IEmfSymbolVMContract : IEmfSymbolVM
    {
        /// <summary>
        /// Add and remove ignore the handler, so subscriptions are not kept and no notification is
        /// ever raised.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { }
            remove { }
        }

        string IEmfSymbolVM.SymbolId
        {
            get { return null; }
        }

        double IEmfSymbolVM.Width
        {
            get { return 0; }
            set { }
        }

        double IEmfSymbolVM.Height
        {
            get { return 0; }
            set { }
        }

        bool IEmfSymbolVM.ValidSymbol
        {
            get { return false; }
        }

        /// <summary>
        /// Unlike the explicit members, these two are public; the getter returns a default Color
        /// with every channel zero.
        /// </summary>
        public void SetSymbolColor(Color color) { }
        public Color GetSymbolColor() { return new Color(); }
    }
}
