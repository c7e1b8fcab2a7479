/*
 * Serves a symbol to WPF views by looking its id up in a picture resource dictionary. Width and
 * height are bindable values kept by the base class, while the color sits in a plain field that
 * only the get and set methods reach.
 */
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using System;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public class BSASymbolVm : ViewModelBase, IEmfSymbolVM
    {
        public string SymbolId { get; private set; }

        public double Width
        {
            get { return GetValue<double>("Width"); }
            set { SetValue("Width", value); }
        }

        public double Height
        {
            get { return GetValue<double>("Height"); }
            set { SetValue("Height", value); }
        }

        public bool ValidSymbol
        {
            get { return true; }
        }

        private Color _symbolColor = Colors.Black;

        public void SetSymbolColor(Color color)
        {
            _symbolColor = color;
        }

        public Color GetSymbolColor()
        {
            return _symbolColor;
        }

        public BSASymbolVm(string symbolId)
        {
            SymbolId = symbolId;
        }

        public Object Content
        {
            // Each read builds a new ResourceDictionary from Pictures.xaml, so the lookup runs
            // again on every access.
            get { return GenerateContent(); }
        }

        private Object GenerateContent()
        {
            var rd = new ResourceDictionary();
            rd.Source = new Uri("/BriteMex.Plugin.Aud.UI.Wpf;component/WpfControls/ControlPanel/Res/Pictures.xaml", UriKind.RelativeOrAbsolute);

            // A null id yields null, a known key yields the stored resource, and any other id
            // yields the text "?" as a placeholder.
            if (SymbolId == null)
                return null;

            if (rd.Contains(SymbolId))
                return rd[SymbolId];

            return "?";
        }
    }

}
