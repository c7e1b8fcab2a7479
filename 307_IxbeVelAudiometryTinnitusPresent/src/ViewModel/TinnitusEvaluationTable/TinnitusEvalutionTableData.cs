/*
 * Turns one TinnitusEvalData into bindable rows for the table. The constructor builds one
 * TinnitusTableItem each for right, binaural and left, passing the same symbol provider and the
 * matching ear to all three, and copies the note. The setters are private, so the rows and the
 * note stay as built for this object's lifetime.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable
{
    public class TinnitusEvalutionTableData : ViewModelBase
    {
        public string Note
        {
            get { return GetValue<string>(nameof(Note)); }
            private set { SetValue(nameof(Note), value); }
        }
        public TinnitusTableItem Right
        {
            get { return GetValue<TinnitusTableItem>(nameof(Right)); }
            private set { SetValue(nameof(Right), value); }
        }
        public TinnitusTableItem Binaural
        {
            get { return GetValue<TinnitusTableItem>(nameof(Binaural)); }
            private set { SetValue(nameof(Binaural), value); }
        }
        public TinnitusTableItem Left
        {
            get { return GetValue<TinnitusTableItem>(nameof(Left)); }
            private set { SetValue(nameof(Left), value); }
        }

        /// <summary>
        /// tinnitusEvalData must be non-null. The rows are built in the order right, binaural,
        /// left, and each TinnitusTableItem reads members of its ear data directly.
        /// </summary>
        public TinnitusEvalutionTableData(TinnitusEvalData tinnitusEvalData, IEmfSymbolProvider emfSymbolProvider)
        {
            Right = new TinnitusTableItem(tinnitusEvalData.Right, emfSymbolProvider, Ears.Right);
            Binaural = new TinnitusTableItem(tinnitusEvalData.Binaural, emfSymbolProvider, Ears.Binaural);
            Left = new TinnitusTableItem(tinnitusEvalData.Left, emfSymbolProvider, Ears.Left);
            Note = tinnitusEvalData.Note;
        }
    }
}
