/*
 * YMonGraph is a control whose constructor only loads its markup. YMonGraphVM is its view model:
 * it starts with fixed X and Y limits, lets callers replace the Y limits and ticks together
 * through UpdateYAxis, and exposes three commands. Each command only raises an event: delete one
 * graph, delete all graphs, or swap ear. The single-graph events carry CurveTag in
 * ReflexCurveArgs, so the handler, not this class, decides what to remove or swap.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using NorsaVel.GraphLibrary;
using NorsaVel.WpfMvvm;
using NorsaVel.MeasureControls;
using NorsaVel.GraphLibrary.GraphALaCarte;
using System.Windows.Media;
using System.Windows.Input;

namespace IxbeVel.Immittance.UIElements.YMonitoring
{
   [ExcludeFromCodeCoverage]
   public partial class YMonGraph : MeasureControl
   {
      public YMonGraph()
      {
         InitializeComponent();
      }
   }

   public class YMonGraphVM : XYGraphVMBase
   {
      public event EventHandler<ReflexCurveArgs> DeleteGraphEvent;

      public event EventHandler DeleteGraphsEvent;

      public event EventHandler<ReflexCurveArgs> SwapEarEvent;

      /// <summary>
      /// Passed into ReflexCurveArgs by the delete and swap commands.
      /// </summary>
      public object CurveTag { get; set; }


      /// <summary>
      /// The initial X range is 0 to 30, widened by 0.001 on each side. The Y range is ±0.15,
      /// widened by 0.00001.
      /// </summary>
      public YMonGraphVM() : base("No debug string")
      {
         XMax = 30.001;
         XMin = -0.001;
         YMax = 0.15001;
         YMin = -0.15001;
         GraphDeleteCommand = new DelegateCommand(GraphDelete);
         GraphsDeleteCommand = new DelegateCommand(GraphsDelete);
         SwapEarCommand = new DelegateCommand(SwapEar);
      }

      public string AdmittanceUnitString
      {
         get { return GetValue<string>("AdmittanceUnitString"); }
         set { SetValue("AdmittanceUnitString", value); }
      }

      public ICommand GraphDeleteCommand
      {
         get { return GetValue<ICommand>("GraphDeleteCommand"); }
      	set { SetValue("GraphDeleteCommand", value); }
      }

      public ICommand GraphsDeleteCommand
      {	
      	get { return GetValue<ICommand>("GraphsDeleteCommand"); }
      	set { SetValue("GraphsDeleteCommand", value); }
      }

      public ICommand SwapEarCommand
      {	get { return GetValue<ICommand>("SwapEarCommand"); }
      	set { SetValue("SwapEarCommand", value); }
      }


      public DoubleCollection YAxisTicks
      {
         get { return GetValue<DoubleCollection>("YAxisTicks"); }
         private set { SetValue("YAxisTicks", value); }
      }

      public bool DataEditable
      {
         get { return GetValue<bool>("DataEditable"); }
         set { SetValue("DataEditable", value); }
      }

      /// <summary>
      /// The limits come from the smallest and largest ticks, whatever their order. For example,
      /// {0.3, -0.3, 0} gives YMin -0.3 and YMax 0.3. An empty collection makes Max throw, so a
      /// caller must pass at least one tick.
      /// </summary>
      public void UpdateYAxis(DoubleCollection doubles)
      {
         YMax = doubles.Max();
         YMin = doubles.Min();
         YAxisTicks = doubles;
      }

      private void GraphDelete()
      {
         if (DeleteGraphEvent != null)
            DeleteGraphEvent(this, new ReflexCurveArgs(CurveTag));
      }

      /// <summary>
      /// Carries no tag, unlike the single-graph delete.
      /// </summary>
      private void GraphsDelete()
      {
         if (DeleteGraphsEvent != null)
            DeleteGraphsEvent(this, EventArgs.Empty);
      }

      /// <summary>
      /// Raises the event only when it has handlers, passing CurveTag.
      /// </summary>
      private void SwapEar()
      {
         if (SwapEarEvent != null)
            SwapEarEvent(this, new ReflexCurveArgs(CurveTag));
      }

   }
}
