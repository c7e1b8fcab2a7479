/*
 * Holds one read-only display value, as text plus a no-response flag. Both are set once in the
 * constructor and stored by name through the view-model base class.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
    public class DataItem : ViewModelBase
    {
        public string ValueString
        {
            get { return GetValue<string>("ValueString"); }
            private set { SetValue("ValueString", value); }
        }
        public bool IsNoResponse
        {
            get { return GetValue<bool>("IsNoResponse"); }
            private set { SetValue("IsNoResponse", value); }
        }

        public DataItem(string valueString, bool isNoResponse)
        {
            ValueString = valueString;
            IsNoResponse = isNoResponse;
        }
    }
}
