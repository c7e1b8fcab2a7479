/*
 * Holds the serializable row setup for the speech table: a row cap, a sorting mode, a list of
 * fixed rows, and the editable column collection. Each fixed row is identified by its ear,
 * transducer, aid, noise flag, test type and stimulus source.
 */
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using System;
using System.Collections.Generic;

namespace IxbeVel.Audiometry.SpeechPresentation.SettingEditor
{
    public class SpeechTableRow
    {
        public Ears TargetEar { get; set; }
        public Transducer.TransducerType Transducer { get; set; }
        public Aided Aid { get; set; }
        public Boolean InNoise { get; set; }
        public SpeechTestType SpeechTestType { get; set; }
        public SpeechTestStimulusSource StimulusSource { get; set; }
    }

    [Serializable]
    public class SpeechTableRowsConfiguration : ISpeechTableRowsConfiguration
    {
        public int MaxRows { get; set; }

        public RowSortingType RowSorting { get; set; }

        public List<SpeechTableRow> FixRows { get; set; }
        public EditableColumnCollection EditableColumnCollection { get; set; }

        /// <summary>
        /// Both collections start non-null and sorting starts at TestedOrder, while MaxRows keeps
        /// the int default of 0.
        /// </summary>
        public SpeechTableRowsConfiguration()
        {
            FixRows = new List<SpeechTableRow>();
            EditableColumnCollection = new EditableColumnCollection();
            RowSorting = RowSortingType.TestedOrder;
        }
    }
}
