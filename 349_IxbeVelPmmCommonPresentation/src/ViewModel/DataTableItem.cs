/*
 * One row of a data table: a curve name, one string per value column including an RMS column, and
 * two brushes for colouring. Every property is stored and read through ViewModelBase's GetValue
 * and SetValue.
 */
using System.Windows.Media;
using NorsaVel.WpfMvvm;


namespace IxbeVel.Pmm.CommonPresentation.ViewModel
{
    public class DataTableItem : ViewModelBase
    {
        public string CurveName
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// The values are strings, so whoever fills the row decides their formatting and how
        /// missing data appears.
        /// </summary>
        public string Value250
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value500
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value750
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value1000
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value1500
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value2000
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value3000
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value4000
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string Value6000
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string ValueRms
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// CurveColor and RowHeaderColor are separate brushes; setting one leaves the other
        /// unchanged.
        /// </summary>
        public Brush CurveColor
        {
            get { return GetValue<Brush>(); }
            set { SetValue(value); }
        }

        public Brush RowHeaderColor
        {
            get { return GetValue<Brush>(); }
            set { SetValue(value); }
        }
    }
}
