/*
 * Maps a reflex threshold point to a graph symbol. It picks an EMF symbol id from a fixed table
 * keyed by ear, contra flag and whether the threshold was found, then fetches that symbol's view
 * model from the injected provider. The symbol is sized and wrapped with the point's frequency and
 * level as coordinates. The table is built in the constructor, so GetSymbol works right after
 * construction, and combinations not in the table fall back to the question-sign symbol.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.Utilities;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ReflexThresholdSymbolProvider.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;

namespace IxbeVel.Immittance.ReflexThresholdSymbolProvider
{
    [RegisterType(typeof(IReflexThresholdSymbolProvider))]
    public class ReflexThresholdSymbolProvider : IReflexThresholdSymbolProvider, IGlobalSingletonDependency
    {
        private const string QuestionSignSymbolId = "85.emf";
        private readonly IEmfSymbolProvider _symbolProvider;
        
        /// <summary>
        /// Filled once by InitializeSymbolDictionary in the constructor and only read afterwards.
        /// </summary>
        private Dictionary<SymbolConditions, string> _conditions2SymbolId;

        public ReflexThresholdSymbolProvider(IEmfSymbolProvider symbolProvider)
        {
            _symbolProvider = symbolProvider;

            // Must run here, since GetSymbol reads the table without checking for null.
            InitializeSymbolDictionary();
        }

        public ISymbol GetSymbol(IReflexThresholdPoint point, Ear ear, bool isContra, double symbolWidth, double symbolHeight)
        {
            IEmfSymbolVM emfSymbolVM;
            string symbolId;
            // The key comes from the isContra argument, not from point.StimulusType; for example,
            // Ear.Left with isContra true and ThresholdFound false gives 156.emf.
            if (_conditions2SymbolId.TryGetValue(new SymbolConditions(ear, isContra, point.ThresholdFound), out symbolId))
            {
                emfSymbolVM = _symbolProvider.GetEmfSymbolVM(symbolId);
            }
            else
            {
                emfSymbolVM = _symbolProvider.GetEmfSymbolVM(QuestionSignSymbolId);
            }

            emfSymbolVM.Height = symbolHeight;
            emfSymbolVM.Width = symbolWidth;

            // Placement uses the point's own StimulusType, so a symbol is still built for other
            // types but gets NaN coordinates.
            if (point.StimulusType == StimulusType.Ipsilateral || point.StimulusType == StimulusType.Hugh)
            {
                return new SymbolImplementation(point.Frequency, point.Level, emfSymbolVM);
            }

            // No symbol for stimulations other than ipsi and Hugh.
            return new SymbolImplementation(double.NaN, double.NaN, emfSymbolVM);
        }

        private void InitializeSymbolDictionary()
        {
            _conditions2SymbolId = new Dictionary<SymbolConditions, string>();

            // Dictionary.Add throws on a repeated key, so each ear, contra and found combination
            // may appear only once.
            _conditions2SymbolId.Add(new SymbolConditions(Ear.Right, false, true), "158.emf");
            _conditions2SymbolId.Add(new SymbolConditions(Ear.Right, false, false), "159.emf");
            _conditions2SymbolId.Add(new SymbolConditions(Ear.Right, true, true), "152.emf");
            _conditions2SymbolId.Add(new SymbolConditions(Ear.Right, true, false), "153.emf");

            _conditions2SymbolId.Add(new SymbolConditions(Ear.Left, false, true), "163.emf");
            _conditions2SymbolId.Add(new SymbolConditions(Ear.Left, false, false), "162.emf");
            _conditions2SymbolId.Add(new SymbolConditions(Ear.Left, true, true), "157.emf");
            _conditions2SymbolId.Add(new SymbolConditions(Ear.Left, true, false), "156.emf");
        }
    }
}
