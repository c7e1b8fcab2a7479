using System.Windows.Media;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface.Events;


namespace IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetTable
{
    /// <summary>
    /// view model for for target data table rows
    /// </summary>

    public class TargetTableDataRowItem : ViewModelBase
    {
        /// <summary>
        /// Target header string property 
        /// </summary>
        public string TargetHeader
        {
            // The header is stored as given; a null or empty string is accepted without a check.
            get { return GetValue<string>("TargetHeader"); }
            set { SetValue("TargetHeader", value); }
        }

        /// <summary>
        /// Curve ID property 
        /// </summary>
        public int CurveID
        {
            get { return GetValue<int>("CurveID"); }
            set { SetValue("CurveID", value); }
        }

        /// <summary>
        /// The target value250
        /// </summary>
        public double? TargetValue250
        {
            // Every property stores its value under a string key that must match the property name
            // exactly; a mismatch would read or write a different slot and break bindings that
            // rely on the name.
            get {return GetValue<double?> ("TargetValue250");}
            set {SetValue("TargetValue250", value);}
        }

        /// <summary>
        /// The target value500
        /// </summary>
        public double? TargetValue500
        {
            get {return GetValue<double?>("TargetValue500");}
            set {SetValue("TargetValue500", value);}
        }

        /// <summary>
        /// The target value750
        /// </summary>
        public double? TargetValue750
        {
            get { return GetValue<double?>("TargetValue750"); }
            set { SetValue("TargetValue750", value); }
        }

        /// <summary>
        /// The target value1k
        /// </summary>
        public double? TargetValue1k
        {
            get { return GetValue<double?>("TargetValue1k"); }
            set { SetValue("TargetValue1k", value); }
        }

        /// <summary>
        /// The target value1.5k
        /// </summary>
        public double? TargetValue1_5k
        {
            get { return GetValue<double?>("TargetValue1_5k"); }
            set { SetValue("TargetValue1_5k", value); }
        }

        /// <summary>
        /// The target value2k
        /// </summary>
        public double? TargetValue2k
        {
            get { return GetValue<double?>("TargetValue2k"); }
            set { SetValue("TargetValue2k", value); }
        }

        /// <summary>
        /// The target value3k
        /// </summary>
        public double? TargetValue3k
        {
            get { return GetValue<double?>("TargetValue3k"); }
            set { SetValue("TargetValue3k", value); }
        }

        /// <summary>
        /// The target value4k
        /// </summary>
        public double? TargetValue4k
        {
            get { return GetValue<double?>("TargetValue4k"); }
            set { SetValue("TargetValue4k", value); }
        }

        /// <summary>
        /// The target value6k
        /// </summary>
        public double? TargetValue6k
        {
            get { return GetValue<double?>("TargetValue6k"); }
            set { SetValue("TargetValue6k", value); }
        }


        /// <summary>
        /// Class constructor
        /// - used to make header row
        /// </summary>
        /// <param name="strHeader"></param>
        /// <param name="iCurveID"></param>
        public TargetTableDataRowItem(string strHeader, int iCurveID)
        {
            // The header-row constructor leaves every frequency value unset, so each reads back as
            // null and IsEmpty returns true for this row.
            TargetHeader = strHeader;
            CurveID = iCurveID;
        }

        /// <summary>
        /// Gets or sets the set color of the curve/dashed lines
        /// </summary>
        public Brush CurveColor
        {
            // Colours are set on their own after construction; neither constructor assigns them,
            // so they stay at whatever GetValue returns for an unset key until a caller sets them.
            get {return GetValue<Brush> ("CurveColor");}
            set {SetValue("CurveColor", value);}
        }

        /// <summary>
        ///  Gets or sets the set color of the row header 
        ///</summary>

        public Brush RowHeaderColor
        {
            get { return GetValue<Brush>("RowHeaderColor"); }
            set { SetValue("RowHeaderColor", value); }
        }

        /// <summary>
        /// Class constructor
        /// - used to make data rows
        /// </summary>
        /// <param name="strtargetHeader"></param>
        /// <param name="iCurveID"></param>
        /// <param name="targetVal250"></param>
        /// <param name="targetVal500"></param>
        /// <param name="targetVal1k"></param>
        /// <param name="targetVal2k"></param>
        /// <param name="targetVal4k"></param>
        /// <param name="targetVal6k"></param>
        public TargetTableDataRowItem(string strtargetHeader, 
                                       int iCurveID,
                                       double? targetVal250,
                                       double? targetVal500,
                                       double? targetVal750,
                                       double? targetVal1k,
                                       double? targetVal1_5k,
                                       double? targetVal2k,
                                       double? targetVal3k,
                                       double? targetVal4k,
                                       double? targetVal6k)
        {
            // header
            TargetHeader = strtargetHeader;
            CurveID = iCurveID;

            // frequency
            TargetValue250 = targetVal250;
            TargetValue500 = targetVal500;
            TargetValue750 = targetVal750;
            TargetValue1k = targetVal1k;
            TargetValue1_5k = targetVal1_5k;
            TargetValue2k = targetVal2k;
            TargetValue3k = targetVal3k;
            TargetValue4k = targetVal4k;
            TargetValue6k = targetVal6k;
        }

        /// <summary>
        /// Check for whether the table is empty
        /// </summary>
        public bool IsEmpty()
        {
            // A row counts as empty only when all nine frequency values are null; the header,
            // curve ID and colours are not checked, so a header row built with the two-argument
            // constructor always reports empty. A value of zero is not null and makes the row
            // non-empty.
            return (TargetValue250 == null &&
                    TargetValue500 == null &&
                    TargetValue750 == null &&
                    TargetValue1k == null &&
                    TargetValue1_5k == null &&
                    TargetValue2k == null &&
                    TargetValue3k == null &&
                    TargetValue4k == null &&
                    TargetValue6k == null);
        }

    }
}
