/*
 * Holds the calibration status and selection flag of one calibration item for binding. Reset puts
 * it back to None and unselected, and SetDoneOrNotMeasured maps a measured result onto Done or
 * NotMeasured.
 */
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    internal class CalStatusVM : ViewModelBase
    {
        public CalStatusVM()
        {
            Reset();
        }

        public void Reset()
        {
            Status = CalStatusEnum.None;
            Selected = false;
        }

        public void SetDoneOrNotMeasured(bool done)
        {
            Status = done ? CalStatusEnum.Done : CalStatusEnum.NotMeasured;
        }

        public CalStatusEnum Status
        {
            get { return GetValue<CalStatusEnum>("Status"); }
            set { SetValue("Status", value); }
        }

        public bool Selected
        {
            get { return GetValue<bool>("Selected"); }
            set { SetValue("Selected", value); }
        }

        /// <summary>
        /// A fixed check-mark glyph that the view can show; it does not depend on Status or
        /// Selected.
        /// </summary>
        public string CheckMarkString
        {
            get
            {
                return "✔";
            }
        }
    }
}
