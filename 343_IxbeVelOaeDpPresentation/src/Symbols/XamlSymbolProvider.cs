/*
 * Creates symbol controls by name. The constructor fills a fixed name-to-type table, and GetSymbol
 * looks up the name and instantiates the type with the given brush. It then wraps the result in a
 * XamlSymbolViewModel, which holds null when the name is unknown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Oae.DpPresentation.Symbols
{
    [RegisterType(typeof(IXamlSymbolProvider))]
    [RegisterResource("Symbols\\XamlSymbolResources.xaml")]
    public class XamlSymbolProvider : IXamlSymbolProvider, IDependency
    {
        private Dictionary<string, Type> fileNameToType = new Dictionary<string, Type>();

        public XamlSymbolProvider()
        {
            // Keys are compared case-sensitively. Each type needs a public constructor that takes
            // a single Brush, because GetSymbol passes the colour to Activator.CreateInstance.
            this.fileNameToType = new Dictionary<string, Type>
            {
                { "SymbolDpL1", typeof(SymbolDpL1) },
                { "SymbolDpL2", typeof(SymbolDpL2) },
                { "SymbolDpLeft", typeof(SymbolDpLeft) },
                { "SymbolDpRight", typeof(SymbolDpRight) },
                { "SymbolDpNo1", typeof(SymbolDpNo1) },
                { "SymbolDpNo2", typeof(SymbolDpNo2) },
                { "SymbolDpNo3", typeof(SymbolDpNo3) },
                { "SymbolDpNo4", typeof(SymbolDpNo4) },
                { "SymbolDpNo5", typeof(SymbolDpNo5) },
                { "SymbolDpNo6", typeof(SymbolDpNo6) },
                { "SymbolNoisy", typeof(SymbolNoisy) },
                { "SymbolRejected", typeof(SymbolRejected) },
                { "SymbolResultUnknown", typeof(SymbolResultUnknown) },
                { "SymbolAccepted", typeof(SymbolAccepted) },
            };
        }

        public IXamlSymbolViewModel GetSymbol(string symbolFileName, Brush symbolColor)
        {
            SymbolBase xamlSymbol = null;
            // A null name makes TryGetValue throw. An unknown name skips creation and still
            // returns a view model, whose Content is then null.
            if (this.fileNameToType.TryGetValue(symbolFileName, out var type))
            {
                xamlSymbol = Activator.CreateInstance(type, symbolColor) as SymbolBase;
                if (xamlSymbol != null)
                {
                    // The brush reaches the control both through its constructor and through
                    // SymbolBrush on the base class.
                    xamlSymbol.SymbolBrush = symbolColor;
                }
            }
            return new XamlSymbolViewModel(xamlSymbol);
        }
    }
}
