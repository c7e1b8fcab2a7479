/*
 * Provides a measure control that shows three string cells side by side in a grid, plus static
 * helpers that line up column widths across several rows. Content2 and Content3 can be set
 * directly or through the typed setters Double2 and Int3, which format the value first. Double2 is
 * formatted by a replaceable IDisplayDoubleStrategy. StreamlineColumns and MakeWider take the
 * widest value of each column across all rows and set it as every row's minimum width. They read
 * ActualWidth, so they only give useful results after the rows have been laid out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class ThreeColumnRow : MeasureControl.MeasureControl
    {
        /// <summary>
        /// The three registrations have no metadata, so each content property starts as null.
        /// </summary>
        private static readonly DependencyProperty Content1Property =
            DependencyProperty.Register("Content1", typeof( String ), typeof( ThreeColumnRow ) );

        private static readonly DependencyProperty Content2Property =
            DependencyProperty.Register("Content2", typeof( String ), typeof( ThreeColumnRow ) );

        private static readonly DependencyProperty Content3Property =
            DependencyProperty.Register("Content3", typeof( String ), typeof( ThreeColumnRow ) );

        public ThreeColumnRow()
        {
            InitializeComponent();

            // Content2 is still null at this point, so TryParse in the setter fails and nothing is
            // reformatted.
            this.DisplayDoubleStrategy = new StandardDoubleDisplay();
        }

        private IDisplayDoubleStrategy displayDoubleStrategy;

        internal IDisplayDoubleStrategy DisplayDoubleStrategy
        {
            get { return this.displayDoubleStrategy; }
            // Changing the strategy reformats an existing Content2 if it parses as a double under
            // the current culture. For example, in a culture that uses a period, "2.5" becomes
            // "2.500" after switching to ThreeDecimalDisplay. Text that does not parse is left
            // unchanged.
            set
            {
                this.displayDoubleStrategy = value;

                Double convetedValue;

                if ( Double.TryParse( Content2, out convetedValue ) )
                {
                    Content2 = value.DoubleToString( convetedValue );
                }
            }
        }

        internal double Column1ActualWidth
        {
            // Takes the larger of the column's laid-out width and its label's width, so a label
            // that overflows its column still counts.
            get { return Math.Max( this.outerGrid.ColumnDefinitions[0].ActualWidth, this.label1.ActualWidth ); }
        }

        internal void SetColumn1MinWidth( double width )
        {
            this.outerGrid.ColumnDefinitions[0].MinWidth = width;
        }

        internal void SetLabel1BorderThickness( double left, double top, double right, double bottom )
        {
            this.label1.BorderThickness = new Thickness( left, top, right, bottom );
        }


        internal double Column2ActualWidth
        {
            get { return Math.Max( this.outerGrid.ColumnDefinitions[1].ActualWidth, this.label2.ActualWidth ); }
        }

        internal void SetColumn2MinWidth( double width )
        {
            this.outerGrid.ColumnDefinitions[1].MinWidth = width;
        }

        internal void SetLabel2BorderThickness( double left, double top, double right, double bottom )
        {
            this.label2.BorderThickness = new Thickness( left, top, right, bottom );
        }


        internal double Column3ActualWidth
        {
            get { return Math.Max( this.outerGrid.ColumnDefinitions[2].ActualWidth, this.label3.ActualWidth ); }
        }

        internal void SetColumn3MinWidth( double width )
        {
            this.outerGrid.ColumnDefinitions[2].MinWidth = width;
        }


        internal void SetLabel3HorizontalContentAlignment( HorizontalAlignment alignment )
        {
            this.label3.HorizontalContentAlignment = alignment;
        }


        /// <summary>
        /// rows must not be empty, because Max on an empty sequence throws
        /// InvalidOperationException. For example, if column 1 is 40 wide in one row and 55 in
        /// another, both rows get MinWidth 55.
        /// </summary>
        internal static void StreamlineColumns( List<ThreeColumnRow> rows )
        {
            var maxWidthOfColumn1 = rows.Max( row => row.Column1ActualWidth );
            var maxWidthOfColumn2 = rows.Max( row => row.Column2ActualWidth );
            var maxWidthOfColumn3 = rows.Max( row => row.Column3ActualWidth );

            foreach ( var row in rows )
            {
                row.SetColumn1MinWidth(maxWidthOfColumn1);
                row.SetColumn2MinWidth(maxWidthOfColumn2);
                row.SetColumn3MinWidth(maxWidthOfColumn3);
            }
        }

        /// <summary>
        /// Works like StreamlineColumns but adds extraWidth to each column's maximum. For example,
        /// a maximum of 55 with extraWidth 10 gives MinWidth 65 in every row.
        /// </summary>
        internal static void MakeWider( List<ThreeColumnRow> rows, double extraWidth )
        {
            var maxWidthOfColumn1 = rows.Max( row => row.Column1ActualWidth );
            var maxWidthOfColumn2 = rows.Max( row => row.Column2ActualWidth );
            var maxWidthOfColumn3 = rows.Max( row => row.Column3ActualWidth );

            foreach ( var row in rows )
            {
                row.SetColumn1MinWidth(maxWidthOfColumn1 + extraWidth);
                row.SetColumn2MinWidth(maxWidthOfColumn2 + extraWidth);
                row.SetColumn3MinWidth(maxWidthOfColumn3 + extraWidth);
            }
        }

        public String Content1
        {
            get { return (String)GetValue( Content1Property ); }
            set { SetValue( Content1Property, value ); }
        }

        public String Content2
        {
            get { return (String)GetValue( Content2Property ); }
            set { SetValue( Content2Property, value ); }
        }

        /// <summary>
        /// Updated only through Double2. Assigning Content2 directly leaves this field unchanged.
        /// </summary>
        private double double2;

        internal double Double2
        {
            get { return this.double2; }
            set
            {
                this.double2 = value;
                // Formatting uses the strategy in place at the time of assignment. A later
                // strategy change reformats from the parsed Content2 text, not from this field.
                this.Content2 = this.DisplayDoubleStrategy.DoubleToString( value );
            }
        }

        public String Content3
        {
            get { return (String)GetValue( Content3Property ); }
            set { SetValue( Content3Property, value ); }
        }

        private int int3;

        internal int Int3
        {
            get { return this.int3; }
            set
            {
                this.int3 = value;
                // Always formats with the invariant culture, whatever the display strategy is.
                this.Content3 = value.ToString( CultureInfo.InvariantCulture );
            }
        }
    }
}
