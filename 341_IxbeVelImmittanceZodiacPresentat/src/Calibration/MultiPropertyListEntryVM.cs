/*
 * Holds one row of up to eight string cells, Value1 to Value8, each stored through ViewModelBase's
 * GetValue and SetValue.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    public class MultiPropertyListEntryVM : ViewModelBase
    {
        /// <summary>
        /// Used with an object initializer by MultiPropertyListVM.Copy.
        /// </summary>
        public MultiPropertyListEntryVM()
        {
        }

        public MultiPropertyListEntryVM(params string[] values)
        {
            // Values fill Value1 onward in order; missing ones become null and any past the eighth
            // are dropped. Example: ("a", "b") sets Value1 and Value2 and leaves Value3 to Value8
            // null.
            int n = values.Length;
            Value1 = n > 0 ? values[0] : null;
            Value2 = n > 1 ? values[1] : null;
            Value3 = n > 2 ? values[2] : null;
            Value4 = n > 3 ? values[3] : null;
            Value5 = n > 4 ? values[4] : null;
            Value6 = n > 5 ? values[5] : null;
            Value7 = n > 6 ? values[6] : null;
            Value8 = n > 7 ? values[7] : null;
        }

        #region properties
        /// <summary>
        /// MultiPropertyListVM.Copy keeps Value N only when its column count is at least N.
        /// </summary>
        public string Value1
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Value2
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Value3
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Value4
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Value5
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Value6
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Value7
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        
        public string Value8
        {
            get { return GetValue<string>(); }
            set {  SetValue(value); }
        }
        #endregion
    }
}
