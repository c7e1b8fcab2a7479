/*
 * Holds one row of the free-style result table, built for one measurement by
 * FreeStyleResultTableViewModel.AddFreeStyleResultData. Every property stores its value through
 * the ViewModelBase GetValue/SetValue pair rather than through a backing field. The view model
 * sets all of the properties once, while it is building the row.
 */
using IxbeVel.Hit.Interface;
using NorsaVel.WpfMvvm;

using System;
using System.Windows.Media;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleResultTable
{
    public class FreeStyleResultTableRowItem : ViewModelBase
    {
        public Brush CurveColor
        {
            get
            {
                return GetValue<Brush>();
            }
            set
            {
                SetValue(value);
            }
        }

        public CouplerType Coupler
        {
            get
            {
                return GetValue<CouplerType>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string Description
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

        public bool IsGainMeasurement
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue(value);
            }
        }

        public string Comment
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
        /// Has a value only for Tone measurements, where the view model rounds the distortion
        /// percentage to one decimal. For every other test type it is left null.
        /// </summary>
        public Nullable<double> THD
        {
            get
            {
                return GetValue<Nullable<double>>();
            }
            set
            {
                SetValue(value);
            }
        }

    }
}
