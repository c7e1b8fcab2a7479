/*
 * Holds one row of the RECD table: a frequency label and an optional whole-number value, both kept
 * through the base class's GetValue and SetValue.
 */
namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdTable
{
    using NorsaVel.WpfMvvm;

    public class RECDData : ViewModelBase
    {
        public string Frequency
        {
            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Nullable, so a row can exist without a value.
        /// </summary>
        public int? Value
        {
            get
            {
                return GetValue<int?>();
            }
            set
            {
                SetValue(value);
            }
        }

        public RECDData(string strFrequecy, int? iValue)
        {
            Frequency = strFrequecy;
            Value = iValue;
        }
    }
}
