/*
 * Sets up the DP data view: after InitializeComponent, it uses reflection on WPF's grid-line
 * renderer to draw grid lines with light gray pens 0.5 wide. It then turns grid lines on for its
 * four grids.
 */
using System;
using System.Reflection;
using System.Windows.Media;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    public partial class DpData : MeasureControl.MeasureControl
    {
        public DpData()
        {
            InitializeComponent();

            ChangedGridLines( Brushes.LightGray, true );
        }

        private void ChangedGridLines( Brush color, bool showGridLines )
        {
            // The renderer type is looked up by its assembly-qualified name because it is a nested
            // type not exposed publicly.
            Type cgl = Type.GetType( "System.Windows.Controls.Grid+GridLinesRenderer, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35" );
            object o = Activator.CreateInstance( cgl );
            // The dash pens are static fields, so setting them changes the renderer type as a
            // whole, not only these four grids. The instance o serves only to reach the type.
            FieldInfo fOddDashPen = o.GetType().GetField( "s_oddDashPen", BindingFlags.NonPublic | BindingFlags.Static );
            fOddDashPen.SetValue( o, new Pen( color, 0.5 ) );
            FieldInfo fEvenDashPen = o.GetType().GetField( "s_evenDashPen", BindingFlags.NonPublic | BindingFlags.Static );
            fEvenDashPen.SetValue( o, new Pen( color, 0.5 ) );

            // The four grids are declared in the XAML part of this control.
            this.Grid1.ShowGridLines = showGridLines;
            this.Grid2.ShowGridLines = showGridLines;
            this.Grid3.ShowGridLines = showGridLines;
            this.Grid4.ShowGridLines = showGridLines;
        }
    }
}
