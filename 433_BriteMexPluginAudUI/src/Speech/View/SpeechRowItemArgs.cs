using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.UI.Speech.ViewModel;

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
    /// <summary>
    /// A row of the speech result table that the user acted on. StoreNoResponse asks a store
    /// to mark the result as no response; ResultListIds are the ids of the table's predefined
    /// rows in their shown order, for moving a row up or down.
    /// </summary>
    public class SpeechRowItemArgs : EventArgs
    {
        public SpeechRowItemArgs(SpeechRowEntry selectedItem, bool storeNoResponse)
        {
            SelectedItem = selectedItem;
            StoreNoResponse = storeNoResponse;
            ResultListIds = new List<int>();
        }

        public SpeechRowEntry SelectedItem { get; private set; }

        public bool StoreNoResponse { get; private set; }

        public List<int> ResultListIds { get; set; }
    }
}
