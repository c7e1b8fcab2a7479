/*
 * View model for one row of a user comment list. It holds a curve number with either a curve
 * colour or up to two symbols, plus the comment text. Values are set only by the constructors and
 * are stored through ViewModelBase's GetValue and SetValue.
 */
using System;
using System.Windows.Media;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Pmm.CommonPresentation.ViewModel.UserComments
{
    public class UserComment : ViewModelBase
    {
        public String CurveNumber
        {
            get { return GetValue<String>(); }
            private set { SetValue(value); }
        }

        public Object FirstSymbol
        {
            get { return GetValue<Object>(); }
            private set { SetValue(value); }
        }

        public Object SecondSymbol
        {
            get { return GetValue<Object>(); }
            private set { SetValue(value); }
        }

        public String Comment
        {
            get { return GetValue<String>(); }
            private set { SetValue(value); }
        }

        public Brush CurveColor
        {
            get { return GetValue<Brush>(); }
            private set { SetValue(value); }
        }

        public UserComment(double curveNumber, Brush curveColor, String comment)
        {
            // Invariant culture keeps the decimal point fixed, so 2.5 becomes "2.5" on any locale.
            CurveNumber = curveNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
            CurveColor = curveColor;
            Comment = comment;
        }

        public UserComment(String curveNumber, Object firstSymbol, Object secondSymbol, String comment)
        {
            CurveNumber = curveNumber;
            FirstSymbol = firstSymbol;
            SecondSymbol = secondSymbol;
            Comment = comment;
        }

        public bool IsDataEmpty()
        {
            // CurveNumber and CurveColor are ignored here, so a colour-only row with an empty
            // comment counts as empty.
            if (FirstSymbol == null && SecondSymbol == null && String.IsNullOrEmpty(Comment))
            {
                return true;
            }

            return false;
        }
    }
}
