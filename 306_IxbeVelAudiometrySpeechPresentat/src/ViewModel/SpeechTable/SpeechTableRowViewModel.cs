/*
 * One speech table row: four SpeechTableRowItem groups for right, left, binaural and aided
 * results, plus two unaided and two aided note strings. All of them are stored through
 * ViewModelBase under keys equal to the property names.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTable
{
    public class SpeechTableRowViewModel : ViewModelBase
    {
        public SpeechTableRowViewModel()
        {
            // Every group is created up front, so each stays non-null until a caller assigns null.
            Right = new SpeechTableRowItem();
            Left = new SpeechTableRowItem();
            Binaural = new SpeechTableRowItem();
            Aided = new SpeechTableRowItem();
        }

        public SpeechTableRowItem Right { get { return GetValue<SpeechTableRowItem>("Right"); } set { SetValue("Right", value); } }

        public SpeechTableRowItem Left { get { return GetValue<SpeechTableRowItem>("Left"); } set { SetValue("Left", value); } }

        public SpeechTableRowItem Binaural { get { return GetValue<SpeechTableRowItem>("Binaural"); } set { SetValue("Binaural", value); } }

        public SpeechTableRowItem Aided { get { return GetValue<SpeechTableRowItem>("Aided"); } set { SetValue("Aided", value); } }

        /// <summary>
        /// The notes have no default and read as null until set.
        /// </summary>
        public string NoteUnAided1 { get { return GetValue<string>("NoteUnAided1"); } set { SetValue("NoteUnAided1", value); } }
        public string NoteUnAided2 { get { return GetValue<string>("NoteUnAided2"); } set { SetValue("NoteUnAided2", value); } }
        public string NoteAided1 { get { return GetValue<string>("NoteAided1"); } set { SetValue("NoteAided1", value); } }
        public string NoteAided2 { get { return GetValue<string>("NoteAided2"); } set { SetValue("NoteAided2", value); } }
    }
}
