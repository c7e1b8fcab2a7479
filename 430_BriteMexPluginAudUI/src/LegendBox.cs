/*
 * Fills a grid of picture boxes with legend symbol images chosen by the plugin configuration. Init
 * stores the configuration, subscribes Update to its OptionsChanged event and runs Update at once.
 * Update redraws only after a panel has been passed through updateTables. That method tags each
 * PictureBox cell with the symbol at the same row and column of SymbolsArray, and updateSymbol
 * then loads, scales or clears that cell's image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI {
    public partial class LegendBox : MeasureControl.MeasureFormControl {
        private IPluginConfiguration pluginConfiguration;

        private TableLayoutPanel tableLayoutPanel;
        /// <summary>
        /// Indexed [row, column] to match the grid cells; it must reach every row and column that
        /// holds a PictureBox, or the lookup throws.
        /// </summary>
        private Symbols[,] symbolsArray;

        #region Public Attributes

        public IPluginConfiguration PluginConfiguration {
            get { return pluginConfiguration; }
            set { pluginConfiguration = value; }
        }

        public TableLayoutPanel TableLayoutPanel {
            get { return tableLayoutPanel; }
            set { tableLayoutPanel = value; }
        }

        public Symbols[,] SymbolsArray {
            get { return symbolsArray; }
            set { symbolsArray = value; }
        }

        #endregion

        #region Constructors

        public LegendBox() {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        public virtual void Init(IPluginConfiguration pluginConfiguration) {
            this.pluginConfiguration = pluginConfiguration;
            // Update is virtual, so a subclass override is what runs on each OptionsChanged and on
            // the first call below.
            this.pluginConfiguration.OptionsChanged += Update;
            Update(this, EventArgs.Empty);
        }

        public virtual void Update(object sender, EventArgs e) {
            // Until some call to updateTables has stored a panel, Update does nothing.
            if (TableLayoutPanel != null) {
                updateTables(TableLayoutPanel);
            }
        }

        public virtual TableLayoutPanel updateTables(TableLayoutPanel tableLayoutPanel) {
            for (int r = 0; r < tableLayoutPanel.RowCount; r++) {
                for (int c = 0; c < tableLayoutPanel.ColumnCount; c++) {
                    var pb = tableLayoutPanel.GetControlFromPosition(c, r) as PictureBox;
                    if (pb != null) {
                        // The Tag carries the symbol to updateSymbol, which reads it back with a
                        // cast.
                        pb.Tag = SymbolsArray[r, c];
                        updateSymbol(pb);
                    }
                }
            }

            // Stored so that later Update calls redraw this same panel.
            TableLayoutPanel = tableLayoutPanel;
            return tableLayoutPanel;
        }

        public void updateSymbol(PictureBox pb) {
            SymbolAppearance selectedValue;
            // A symbol with no configured appearance, or one without an image file, leaves the box
            // with no image rather than the previous one.
            if(!pluginConfiguration.SymbolSelection.TryGetValue((Symbols)pb.Tag, out selectedValue)) {
                pb.Image = null;
                return;
            }

            if(selectedValue.ImageFile == null) {
                pb.Image = null;
                return;
            }

            // The created image is scaled to the box's current height, using the box's back color
            // and white.
            pb.Image = (Image)BriteMex.D3DBase.D2DUtility.ScaleBitmap(selectedValue.CreateImage(), pb.Height, pb.BackColor, Color.FromKnownColor(KnownColor.White));
        }

        #endregion
    }
}
