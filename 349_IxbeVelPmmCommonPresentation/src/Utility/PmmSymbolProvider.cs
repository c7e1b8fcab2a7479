/*
 * Chooses the EMF symbol for a PMM graph point and wraps it with its frequency and level in a
 * PmmSymbol. The attribute registers it as IPmmSymbolProvider, and it is marked with
 * IGlobalSingletonDependency.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    [RegisterType(typeof(IPmmSymbolProvider))]
    public class PmmSymbolProvider : IPmmSymbolProvider, IGlobalSingletonDependency
    {
        private readonly IEmfSymbolProvider _symbolProvider;

        public PmmSymbolProvider(IEmfSymbolProvider symbolProvider)
        {
            _symbolProvider = symbolProvider;
        }

        public ISymbol GetSymbol(double frequency, double level, Ear ear, LevelType levelType)
        {
            IEmfSymbolVM symbolVM;

            // Ptf levels use one symbol for both ears and never read ear, so an unknown ear value
            // does not throw on this path.
            if (levelType == LevelType.Ptf)
            {
                symbolVM = _symbolProvider.GetEmfSymbolVM("141.emf");
            }
            else
            {
                switch (ear)
                {
                    case Ear.Left:
                        symbolVM = _symbolProvider.GetEmfSymbolVM("24.emf");
                        break;
                    case Ear.Right:
                        symbolVM = _symbolProvider.GetEmfSymbolVM("65.emf");
                        break;
                    default:
                        // Any Ear value other than Left or Right throws for levels that are not
                        // Ptf.
                        throw new ArgumentOutOfRangeException(ear.ToString(), ear, null);
                }
            }

            return new PmmSymbol(frequency, level, symbolVM);
        }
    }
}
