/*
 * Event arguments carrying a list id and a line-of-text id, both set by the constructor.
 */
using System;

namespace BriteMex.Plugin.Aud.UI.GeneralScoreControlNs
{
    public class ListSentenceEventArgs : EventArgs
    {
        public int ListId;
        public int LineOfTextId;

        public ListSentenceEventArgs(int listId, int lineOfTextId)
        {
            ListId = listId;
            LineOfTextId = lineOfTextId;
        }
    }
}
