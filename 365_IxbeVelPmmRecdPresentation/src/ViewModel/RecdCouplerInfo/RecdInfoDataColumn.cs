/*
 * Holds the three display strings for one side's coupler column. The values are set only in the
 * constructor because the setters are private, so showing different data means building a new
 * column.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdCouplerInfo
{
    public class RecdInfoDataColumn : ViewModelBase
    {
        #region Properties
        public string CouplerMeasurementDate { get { return GetValue<string>("CouplerMeasurementDate"); } private set { SetValue("CouplerMeasurementDate", value); } }
        public string CouplerType { get { return GetValue<string>("CouplerType"); } private set { SetValue("CouplerType", value); } }
        public string RECDType { get { return GetValue<string>("RECDType"); } private set { SetValue("RECDType", value); } }
        #endregion Properties

        /// <summary>
        /// Empty strings stand for a side without a coupler measurement.
        /// </summary>
        public RecdInfoDataColumn(string dateTime, string couplerType, string recdType)
        {
            CouplerMeasurementDate = dateTime;
            CouplerType = couplerType;
            RECDType = recdType;
        }
    }
}
