/*
 * Pairs the audiogram graph with the Sdt graph and a flag saying whether the Sdt graph is shown;
 * each is a bindable property with a plain setter.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricTable
{
    public class PediatricGraphItem : ViewModelBase
    {
        public GraphItem AudiogramGraph
        {
            get { return GetValue<GraphItem>(); }
            set { SetValue(value); }
        }

        public GraphItem SdtGraph
        {
            get { return GetValue<GraphItem>(); }
            set { SetValue(value); }
        }

        public bool IsSdtVisibile 
        { 
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
    }
}
