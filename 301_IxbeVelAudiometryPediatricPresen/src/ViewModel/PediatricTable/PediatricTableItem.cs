/*
 * Describes one table entry with a top and a bottom PediatricGraphItem, a header text for each and
 * one shared header background. Every property is a plain bindable value set from outside, with no
 * logic of its own.
 */
using System.Windows.Media;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricTable
{
    public class PediatricTableItem : ViewModelBase
    {
        public string TopGraphItemHeader
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string BottomGraphItemHeader
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public SolidColorBrush HeaderBackground
        {
            get { return GetValue<SolidColorBrush>(); }
            set { SetValue(value); }
        }

        public PediatricGraphItem TopGraphItem
        {
            get { return GetValue<PediatricGraphItem>(); }
            set { SetValue(value); }
        }

        public PediatricGraphItem BottomGraphItem
        {
            get { return GetValue<PediatricGraphItem>(); }
            set { SetValue(value); }
        }
    }
}
