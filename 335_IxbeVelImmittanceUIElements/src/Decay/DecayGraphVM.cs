/*
 * View model for a decay graph: it fixes the X range, sets the Y range and ticks from one
 * collection, and turns delete and swap-ear commands into events tagged with CurveTag so a
 * listener can tell which curve was meant. Its Command property hands the inherited graph-loaded
 * command to code that works through IHasCommand.
 */
using IxbeVel.Immittance.Interface;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.WpfMvvm;
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace IxbeVel.Immittance.UIElements.Decay {
	public class DecayGraphVM : XYGraphWMarkersVMBase, IHasCommand {

		public DecayGraphVM() {
			XMin = -2;
			XMax = 13;

            GraphDeleteCommand = new DelegateCommand(GraphDelete);
            GraphSwapEarCommand = new DelegateCommand(GraphSwapEar);
		}

		public event EventHandler<ReflexCurveArgs> DeleteEvent;
		
		public event EventHandler<ReflexCurveArgs> SwapEarEvent;

        /// <summary>
        /// YMin and YMax come from the smallest and largest tick, so ticks {0, 0.5, 1} give a Y
        /// range of 0 to 1; an empty collection makes Max throw.
        /// </summary>
        public void UpdateYAxis(DoubleCollection doubles) {
			YMax = doubles.Max();
			YMin = doubles.Min();
			YAxisTicks = doubles;
		}

		/// <summary> YAxisTicks </summary>
		public DoubleCollection YAxisTicks { get { return GetValue<DoubleCollection>("YAxisTicks"); } private set { SetValue("YAxisTicks", value); } }

		/// <summary> CurveTag </summary>
		public object CurveTag { get { return GetValue<object>("CurveTag"); } set { SetValue("CurveTag", value); } }

		/// <summary> Admittance UnitString </summary>
		public string AdmittanceUnitString { get { return GetValue<string>("AdmittanceUnitString"); } set { SetValue("AdmittanceUnitString", value); } }


		public bool DataEditable { get { return GetValue<bool>("DataEditable"); } set { SetValue("DataEditable", value); } }

		public ICommand GraphDeleteCommand { get { return GetValue<ICommand>("GraphDeleteCommand"); } set { SetValue("GraphDeleteCommand", value); } }
		public ICommand GraphSwapEarCommand { get { return GetValue<ICommand>("GraphSwapEarCommand"); } set { SetValue("GraphSwapEarCommand", value); } }

		public ICommand GraphDeleteMarkerCommand { get { return GetValue<ICommand>("GraphDeleteMarkerCommand"); } set { SetValue("GraphDeleteMarkerCommand", value); } }
		public ICommand GraphAddMarkerCommand { get { return GetValue<ICommand>("GraphAddMarkerCommand"); } set { SetValue("GraphAddMarkerCommand", value); } }


        #region IHasCommands
        public ICommand Command { get { return GraphLoadedCommand; } }
        #endregion

        #region Event driven methods

        private void GraphDelete() {
           // The event is raised only when a handler is attached; the args carry CurveTag as it is
           // at the moment the command runs.
           if (DeleteEvent != null) DeleteEvent(this, new ReflexCurveArgs(CurveTag));
        }

        private void GraphSwapEar() {
            if (SwapEarEvent != null) SwapEarEvent(this, new ReflexCurveArgs(CurveTag));
        }
		#endregion



	}

}
