/*
 * Picks one of two EMF symbols by the point's exclusion flag and sizes it. Included points get the
 * id in SolidEllipseId, and excluded points get the id in HollowEllipseId. The EMF lookup itself
 * is delegated to the injected IEmfSymbolProvider.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EmfSymbols.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols
{
#pragma warning disable CS1591

    [RegisterType(typeof(ILoudnessSymbolProvider))]
    public class LoudnessSymbolProvider : ILoudnessSymbolProvider
    {
        readonly IEmfSymbolProvider _symbolProvider;

        public LoudnessSymbolProvider(IEmfSymbolProvider symbolProvider)
        {
            _symbolProvider = symbolProvider;
        }

        const string SolidEllipseId = "66.emf";
        const string HollowEllipseId = "65.emf";

        /// <summary>
        /// The solid id is the default and is replaced only when isPointExcluded is true. Height
        /// and width are then written onto the symbol returned by the provider, and that same
        /// object is returned.
        /// </summary>
        public IEmfSymbolVM GetSymbol(double symbolHeight, double symbolWidth, bool isPointExcluded)
        {
            string emfId = SolidEllipseId;

            if (isPointExcluded)
            {
                emfId = HollowEllipseId;
            }

            var symbol = _symbolProvider.GetEmfSymbolVM(emfId);
            symbol.Height = symbolHeight;
            symbol.Width = symbolWidth;

            return symbol;
        }
    }
#pragma warning restore CS1591
}
