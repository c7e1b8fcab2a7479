using System;
using System.Collections.Generic;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    /// <summary>
    /// The columns of the speech table as the user edited them (order and visibility), stored as
    /// part of the table's XML setting.
    /// </summary>
    [Serializable]
    public class EditableColumnCollection
    {
        public List<VisibleColumn> Elements { get; set; }

        public EditableColumnCollection()
        {
            Elements = new List<VisibleColumn>();
        }

        public void Add(VisibleColumn column)
        {
            Elements.Add(column);
        }
    }
}
