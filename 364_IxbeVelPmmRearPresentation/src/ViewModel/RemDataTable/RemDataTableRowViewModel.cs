/*
 * Holds one table row for a curve: header text and colour, curve colour, and a collection of
 * frequency values. IsEmpty tells whether the row has any real data.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.RemDataTable
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using NorsaVel.WpfMvvm;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;

    using Media = System.Windows.Media;

    public class RemDataTableRowViewModel : ViewModelBase
    {
        /// <summary>
        /// A plain public field, not stored through GetValue/SetValue like the properties.
        /// </summary>
        public Curves Curve;
        public string RowHeader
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

        public Media.Brush RowHeaderColor
        {
            get
            {
                return GetValue<Media.Brush>();
            }
            set
            {
                SetValue(value);
            }
        }

        public Media.Brush CurveColor
        {
            get
            {
                return GetValue<Media.Brush>();
            }
            set
            {
                SetValue(value);
            }
        }

        public ObservableCollection<FrequencyDataViewModel> DataValues
        {
            get
            {
                return GetValue<ObservableCollection<FrequencyDataViewModel>>();
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// True when DataValues is null, empty (All over no items gives true), or every value is
        /// NaN. One non-NaN value makes it false.
        /// </summary>
        public bool IsEmpty()
        {
            if (DataValues != null)
            {
                return DataValues.All(fd => double.IsNaN(fd.Value));
            }

            return true;
        }
    }
}
