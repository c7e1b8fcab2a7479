/*
 * Serializable record of one table column: its header, whether it is shown, and its position in
 * the table. The empty constructor leaves all three at their default values.
 */
using System;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    [Serializable]
    public class VisibleColumn
    {
        public int DisplayIndex { get; set; }
        public TableHeaders ColumnHeader { get; set; }
        public bool IsVisible { get; set; }

        public VisibleColumn() { }
        public VisibleColumn(TableHeaders columnHeader, bool isVisible, int index)
        {
            ColumnHeader = columnHeader;
            IsVisible = isVisible;
            DisplayIndex = index;
        }
    }
}
