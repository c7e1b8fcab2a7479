/*
 * View model for one tympanogram entry in a compare view, held under the right- or left-ear
 * subclass. The first constructor creates an empty graph for a test and no-op commands. The copy
 * constructor, reached through Clone, builds two fresh graphs (main and adorner) and fills both
 * with copies of the source graph's plain and absorbance lines and ECV bars. It also shares the
 * commands, row factory, Ticks and other values. Most properties are stored by name through
 * ViewModelBase GetValue/SetValue, so changes raise binding notifications.
 */
using System.Windows.Input;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Presentation.TympScreening;
using IxbeVel.Immittance.UIElements.Tymp;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;


namespace IxbeVel.Immittance.Presentation.TympCompare
{
    public abstract class TympGraphCompareElementVM : ViewModelBase
    {
        readonly ITympTest _test;
        TympResultRowEntryFactory _rowFactory;

        protected TympGraphCompareElementVM(TympId id, ITympTest test)
        {
            ID = id;
            _test = test;
            CurveNumber = test.TestId;
            TympGraph = new CompareTympGraphVM();
            // Both commands start as no-op delegates so bindings always have a command until a
            // real one is assigned.
            RemoveSelectedTympGraphListCommand = new DelegateCommand<TympGraphCompareElementVM>(nullCommand);
            RemoveSelectedEarCommand = new DelegateCommand<TympGraphCompareElementVM>(nullCommand);
            // TympGraphAdorner is not created here, so it stays at its stored default until set.
            Ticks = new DoubleCollection();
        }

        protected TympGraphCompareElementVM(TympGraphCompareElementVM naviElement)
        {
            RemoveSelectedTympGraphListCommand = naviElement.RemoveSelectedTympGraphListCommand;
            RemoveSelectedEarCommand = naviElement.RemoveSelectedEarCommand;

            _test = naviElement.Test;
            RowFactory = naviElement.RowFactory;

            // Holds the two new graphs so the shape and bar copies below run once per graph.
            var freshVmList = new List<CompareTympGraphVM>();
            TympGraph = new CompareTympGraphVM();
            TympGraphAdorner = new CompareTympGraphVM();
            freshVmList.Add(TympGraph);
            freshVmList.Add(TympGraphAdorner);
            AddShapesToList(naviElement.TympGraph?.Shapes, freshVmList);
            ActionDate = naviElement.ActionDate;
            ProbeTone = naviElement.ProbeTone;
            GroupBackgroundBrush = naviElement.GroupBackgroundBrush;
            ID = naviElement.ID;
            CurveNumber = naviElement.CurveNumber;
            // Assigns the source's Ticks collection instead of building a new one.
            Ticks = naviElement.Ticks;

            // copy the bar graphs as well as the overflow bar
            foreach (var t in freshVmList)
            {
                CopyFromGraphToGraph(naviElement.TympGraph, t);
            }

            // RowFactory is copied from the source and may be null, in which case no row is built.
            if (RowFactory != null)
            {
                NavigationTympRow = RowFactory.GetValuesForTympCompare(_test);
            }
        }

        /// <summary>
        /// A null source leaves the destination unchanged. New ECVBarGraphVM objects are built from
        /// the source bars, so each destination gets its own bar view models.
        /// </summary>
        void CopyFromGraphToGraph(CompareTympGraphVM source, CompareTympGraphVM destination)
        {
            if (source == null)
            {
                return;
            }
            destination.LeftECVBarGraphVm = new ECVBarGraphVM(source.LeftECVBarGraphVm);
            destination.RightECVBarGraphVm = new ECVBarGraphVM(source.RightECVBarGraphVm);
            destination.EcvBarOverflowVisibility = source.EcvBarOverflowVisibility;
        }
        /// <summary>
        /// Copies only LineShape layers; other layer types are skipped. A None-type line becomes a
        /// line of thickness 1 with the source brush, background and opacity. Absorbance and
        /// AbsorbanceShadow lines both become Absorbance lines with the source thickness and dash
        /// array. For example, a source with one plain line and one shadow curve adds two shapes to
        /// each of the two graphs, four in all.
        /// </summary>
        void AddShapesToList(ObservableCollection<IGraphLayer> shapes, List<CompareTympGraphVM> list)
        {
            if (shapes == null)
            {
                return;
            }
            foreach (var i in shapes)
            {
                LineShape s = i as LineShape;
                if (s != null && s.CurveType == CurveTypes.None)
                {
                    foreach (CompareTympGraphVM g in list)
                    {
                        LineShape l = new LineShape();
                        l.SetFormatting(s.LineBrush, 1, 0, s.BackgroundBrush, null);
                        l.SetLine(s.Points.Select(p => p.Symbol));
                        l.Opacity = s.Opacity;

                        g.Shapes.Add(l);
                    }
                }
                LineShape ls = i as LineShape;
                if (ls != null && (ls.CurveType == CurveTypes.Absorbance ||
                                   ls.CurveType == CurveTypes.AbsorbanceShadow))
                {
                    foreach (CompareTympGraphVM g in list)
                    {
                        LineShape l = new LineShape(CurveTypes.Absorbance);
                        l.SetFormatting(ls.LineBrush, ls.LineThickness, 0, ls.LineDashArray);
                        l.SetLine(new List<ISymbol>(ls.Points.Select(x => x.Symbol)));

                        g.Shapes.Add(l);
                    }
                }
            }
        }
        /// <summary>
        /// Expects RowFactory and NavigationTympRow to be set; the copy constructor creates the row
        /// only when a factory is present.
        /// </summary>
        public virtual void UpdateRow()
        {
            RowFactory.UpdateValuesForTympCompare(NavigationTympRow, _test);
        }

        public CompareTympGraphVM TympGraph
        {
            get { return GetValue<CompareTympGraphVM>("TympGraph"); }
            set { SetValue("TympGraph", value); }
        }

        public CompareTympGraphVM TympGraphAdorner
        {
            get { return GetValue<CompareTympGraphVM>("TympGraphAdorner"); }
            set { SetValue("TympGraphAdorner", value); }
        }

        public TympCompareRowEntry NavigationTympRow
        {
            get { return GetValue<TympCompareRowEntry>("NavigationTympRow"); }
            set { SetValue("NavigationTympRow", value); }
        }

        public DateTime ActionDate
        {
            get { return GetValue<DateTime>("ActionDate"); }
            set { SetValue("ActionDate", value); }
        }

        public int ProbeTone
        {
            get { return GetValue<int>("ProbeTone"); }
            set { SetValue("ProbeTone", value); }
        }

        public Brush GroupBackgroundBrush
        {
            get { return GetValue<Brush>("GroupBackgroundBrush"); }
            set { SetValue("GroupBackgroundBrush", value); }
        }

        public TympId ID
        {
            get { return GetValue<TympId>("ID"); }
            private set { SetValue("ID", value); }
        }

        public TympCompareId CompareId { get; private set; }

        /// <summary>
        /// The first call creates an id from date and index. Later calls pass the existing
        /// CompareId.Id, so that identity value carries over while date and index change.
        /// </summary>
        public void SetCompareId(DateTime dateTime, int index)
        {
            CompareId = null == CompareId ? new TympCompareId(dateTime, index) :
                                             new TympCompareId(dateTime, index, CompareId.Id); 
        }
            
        /// <summary>
        /// Set from the test's TestId, or copied from the source element.
        /// </summary>
        public int CurveNumber
        {
            get { return GetValue<int>("CurveNumber"); }
            private set { SetValue("CurveNumber", value); }
        }

        internal ITympTest Test
        {
            get { return _test; }
        }

        public TympResultRowEntryFactory RowFactory
        {
            get { return _rowFactory; }
            set { _rowFactory = value; }
        }

        public DoubleCollection Ticks
        {
            get { return GetValue<DoubleCollection>("Ticks"); }
            set { SetValue("Ticks", value); }
        }

        public ICommand RemoveSelectedTympGraphListCommand
        {
            get { return GetValue<ICommand>("RemoveSelectedTympGraphListCommand"); }
            set { SetValue("RemoveSelectedTympGraphListCommand", value); }
        }

        public ICommand RemoveSelectedEarCommand
        {
            get { return GetValue<ICommand>("RemoveSelectedEarCommand"); }
            set { SetValue("RemoveSelectedEarCommand", value); }
        }
        /// <summary>
        /// No-op target for the default commands.
        /// </summary>
        public void nullCommand(object obj) { }
        
    }

    public class RTympGraphCompareElementVM : TympGraphCompareElementVM, ICloneable
    {
        public RTympGraphCompareElementVM(TympId id, ITympTest test) : base(id, test)
        {
        }

        public RTympGraphCompareElementVM(RTympGraphCompareElementVM naviElement) : base(naviElement)
        {
        }

        /// <summary>
        /// Goes through the copy constructor, giving a right-ear element with its own fresh graphs.
        /// </summary>
        public object Clone()
        {
            return new RTympGraphCompareElementVM(this);
        }
    }

    public class LTympGraphCompareElementVM : TympGraphCompareElementVM, ICloneable
    {
        public LTympGraphCompareElementVM(TympId id, ITympTest test) : base(id, test)
        {
        }

        public LTympGraphCompareElementVM(LTympGraphCompareElementVM naviElement) : base(naviElement)
        {
        }

        /// <summary>
        /// Goes through the copy constructor, giving a left-ear element with its own fresh graphs.
        /// </summary>
        public object Clone()
        {
            return new LTympGraphCompareElementVM(this);
        }
    }
}
