/*
 * A measurement user control that carries an OaeDataType identifier, a bindable collection of
 * legend line properties and an Ear reference that Initialize supplies after construction.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    // [ ##### Dp Panel ##### ]
    //
    // DataPanel캡슐화를위한 User Control
    //

    public partial class HistoricalDataPanel : MeasureControl.MeasureControl
    {
        private OaeDataType id;
        private Ear ear;

        public OaeDataType Id { get { return id; } set { id = value; } }

        public ObservableCollection<DpLegendLineProperties> historicalDataCollection { get; set; }


        public HistoricalDataPanel()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Only stores the given Ear. Call it after construction, because the constructor leaves
        /// the field null.
        /// </summary>
        public void Initialize(Ear ear)
        {
            this.ear = ear;
        }

    }
}
