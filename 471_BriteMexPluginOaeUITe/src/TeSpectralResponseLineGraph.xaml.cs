/*
 * Configures a spectral response line graph. It gives the base graph class the named XAML elements
 * it draws into and a fixed horizontal axis labelled every 1000 from 0 to 6000. It also creates a
 * coordinate transformer the first time it is initialized.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.UI.TeSeCommon;
using BriteMex.WpfGraph;
using System.Windows.Shapes;

namespace BriteMex.Plugin.Oae.UI.Te
{
    /// <summary>
    /// Interaction logic for TeSpectralResponseLineGraph.xaml
    /// </summary>
    public partial class TeSpectralResponseLineGraph : TeSeSpectralResponseGraphBase<WpfMultiPolygonShapeGravitated>
    {
        public TeSpectralResponseLineGraph()
            : base()
        {
            InitializeComponent();
            // Graph returns the XAML-generated field, which only InitializeComponent assigns, so
            // this subscription must come after that call or it would dereference null.
            Graph.IsVisibleChanged += new DependencyPropertyChangedEventHandler(graph_IsVisibleChanged);
        }

        public override void Initialize()
        {
            // The isInit guard makes repeat calls do nothing, so the transformer is created and
            // base initialization runs only once per control.
            if (isInit) return;
            isInit = true;
            PrimTransformer = new WpfXYTransformer(111, 5555, -40, 40);
            base.Initialize();
        }

        /// <summary>
        /// Keys are axis positions and values are the label text shown there; the keys match the
        /// list from GetXTickValues, so every tick gets a label.
        /// </summary>
        protected override Dictionary<double, object> GetXAxisPrimValues()
        {
            return new Dictionary<double, object>
                {
                    { 0, "0" },
                    { 1000, "1000" },
                    { 2000, "2000" },
                    { 3000, "3000" },
                    { 4000, "4000" },
                    { 5000, "5000" },
                    { 6000, "6000" }
                };
        }

        protected override List<double> GetXTickValues()
        {
            return new List<double> { 0, 1000, 2000, 3000, 4000, 5000, 6000 };
        }

        /// <summary>
        /// Each of these overrides exposes one element named in the XAML, which lets the shared
        /// base class reach controls it cannot declare itself.
        /// </summary>
        protected override TextBlock GraphCoordinatesFrequency
        {
            get { return graphCoordinatesFrequency; }
        }

        protected override TextBlock GraphCoordinatesLevel
        {
            get { return graphCoordinatesLevel; }
        }

        protected override TextBlock GraphUnitY
        {
            get { return graphUnitY; }
        }

        protected override TextBlock GraphUnitX
        {
            get { return graphUnitX; }
        }

        protected override TextBlock GraphLabel
        {
            get { return graphLabel; }
        }

        protected override Rectangle Gradient
        {
            get { return gradient; }
        }

        protected override BriteMex.WpfGraph.WpfGraph Graph
        {
            get { return teSpectralResponseLineGraph; }
        }

        protected override Border GraphCoordinates
        {
            get { return graphCoordinates; }
        }
    }
}
