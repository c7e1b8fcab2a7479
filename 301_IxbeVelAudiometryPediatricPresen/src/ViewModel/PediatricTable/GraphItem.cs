/*
 * Holds bindable settings for one graph: its series layers, outer and plot-area sizes, axis ranges
 * and tick positions. The constructor starts Series as an empty collection, so layers can be added
 * without first creating one.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricTable
{
    public class GraphItem : ViewModelBase
    {
        public GraphItem()
        {
            Series = new ObservableCollection<IGraphLayer>();
        }

        /// <summary>
        /// Replacing the whole collection goes through SetValue, so a view can follow a new
        /// instance as well as the adds and removes the ObservableCollection reports.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>(); }
            set { SetValue(value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }
       
        public double GraphWidth
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double GraphAreaWidth
        {
            get { return GetValue<double>(); }
            // The value is rounded up before it is stored, so 120.2 is kept as 121 and a whole
            // number such as 120 stays unchanged.
            set { SetValue(Math.Ceiling(value)); }
        }

        public double XAxisMin
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double XAxisMax
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double YAxisMin
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double YAxisMax
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Minor and major ticks are held in separate collections and are stored exactly as given.
        /// </summary>
        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            set { SetValue(value); }
        }

        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            set { SetValue(value); }
        }
    }
}
