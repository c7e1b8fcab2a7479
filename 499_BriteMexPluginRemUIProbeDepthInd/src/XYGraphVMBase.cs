using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes;
using System.Windows;
using System.Diagnostics;
using System.Windows.Input;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator
{
    using ICommand = System.Windows.Input.ICommand;
    public class XYGraphVMBase : XYGraphMultiViewVMBase
    {
        /// <summary>
        /// Initializes a new instance of the XYGraphVMBase class.
        /// </summary>
        /// <param name="debugString">Debug string</param>
        public XYGraphVMBase(string debugString = "No debug string")
            : base()
        {
            //we update our converters when shapes changes by subscribing to OnShapesUpdated
            this.Shapes.CollectionChanged += shapes_CollectionChanged;
            // Placeholders, so the NearlyEquals calls and new shapes always have a converter
            // before the first real size arrives.
            XConverter = new NoConverter();
            YConverter = new NoConverter();
            LayoutUpdatedCommand = new DelegateCommand<object>(LayoutUpdated);
            GraphLoadedCommand = new DelegateCommand<RoutedEventArgs>(Loaded);
            SizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(SizeChanged);
            DebugString = debugString;

            //register to changes in axis ranges and shapes
            PropertyChanged += XYGraphVMBase_PropertyChanged;
        }

        /// <summary>
        /// Changing any axis bound rebuilds the converters from the last cached size, so it has no
        /// effect until a valid size has been seen.
        /// </summary>
        private void XYGraphVMBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "XMin":
                case "XMax":
                case "YMin":
                case "YMax":
                    UpdateAxisConverters();
                    break;
                case "Shapes":
                    OnShapesUpdated();
                    break;
            }
        }

        /// <summary>
        /// Add the shape to the shapes collection. DOES NOT UPDATE
        /// Use to add multiple sets of items to a large collection based e.g. observability. 
        /// </summary>
        public void AddShapeSimple(IGraphShape shape)
        {
            Shapes.Add(shape);
        }

        /// <summary>
        /// Add a shape to the shapes collection and refresh display
        /// </summary>
        public void AddShape(IGraphShape shape)
        {
            Shapes.Add(shape);
            OnShapesUpdated();
        }

        /// <summary>
        /// Clear all the shapes for the graph
        /// </summary>
        public void ClearShapes()
        {
            Shapes.Clear();
            OnShapesUpdated();
        }

        /// <summary>
        /// Removes a shape, if it exists in the list
        /// </summary>
        public void RemoveShape(IGraphShape shape)
        {
            Shapes.Remove(shape);
            OnShapesUpdated();
        }

        /// <summary>
        /// Removes a shape based on index
        /// </summary>
        public void RemoveShapeAt(int i)
        {
            Shapes.RemoveAt(i);
            OnShapesUpdated();
        }

        /// <summary>
        /// Virtual function for changes to shapes
        /// </summary>
        public virtual void OnShapesUpdated()
        {
        }

        /// <summary>
        /// Remove items from tail of shapes. Leaves intial shapes.
        /// </summary>
        public void RemoveFromTail(int countAfterRemoval)
        {
            int indexToRemove = Shapes.Count - 1;
            // The index is counted down from the old tail. It stays in step because each pass
            // removes the current last item. If countAfterRemoval is negative the loop runs until
            // RemoveAt throws.
            while (Shapes.Count > countAfterRemoval)
            {
                RemoveShapeAt(indexToRemove);
                indexToRemove--;
            }
            Debug.Assert(Shapes.Count == countAfterRemoval);
        }

        /// <summary>
        /// Remove all shapes of given type
        /// </summary>
        public void RemoveShapes<T>() where T : IGraphShape
        {
            //ToList copies into a new instance
            foreach (T shape in Shapes.OfType<T>().ToList())
            {
                // Each removal runs OnShapesUpdated, so it runs once per removed shape.
                RemoveShape(shape);
            }
        }

        /// <summary>
        /// Get all shapes of a certain type
        /// </summary>
        public List<T> GetShapes<T>() where T : IGraphShape
        {
            return Shapes.OfType<T>().ToList();
        }

        public T GetFirstShape<T>() where T : IGraphShape
        {
            return Shapes.OfType<T>().FirstOrDefault();
        }

        public ICommand GraphLoadedCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }

        public ICommand LayoutUpdatedCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }

        public ICommand SizeChangedCommand
        {
            get { return GetValue<ICommand>(); }
            set { SetValue(value); }
        }

        public IGraphViewConverter XConverter
        {
            get { return GetValue<IGraphViewConverter>(); }
            protected set { SetValue(value); }
        }

        public IGraphViewConverter YConverter
        {
            get { return GetValue<IGraphViewConverter>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// Guards against re-entry, since rebuilding converters can cause another layout or size
        /// event while one is being handled.
        /// </summary>
        private bool _updatinglayout = false;

        protected virtual void Loaded(RoutedEventArgs a)
        {
            FrameworkElement e = a.Source as FrameworkElement;
            if (e == null)
            {
                return;
            }
            //if size hasn't changed, we won't get Loaded event
            //So use event to check view size.
            if (!_updatinglayout)
            {
                // Loaded does not set the guard flag, unlike the size and layout handlers.
                UpdateAxisConverters(new Size(e.ActualWidth, e.ActualHeight));
            }
        }

        protected virtual void SizeChanged(SizeChangedEventArgs e)
        {
            if (!_updatinglayout)
            {
                // The flag is reset without try/finally. If the update throws, every later size
                // and layout update is ignored.
                _updatinglayout = true;
                UpdateAxisConverters(e.NewSize);
                _updatinglayout = false;
            }
        }

        protected virtual void LayoutUpdated(object sender)
        {
            FrameworkElement e = sender as FrameworkElement;
            if (e == null)
            {
                return;
            }
            //update graph converters when size changes
            if (!_updatinglayout)
            {
                _updatinglayout = true;
                UpdateAxisConverters(new Size(e.ActualWidth, e.ActualHeight));
                _updatinglayout = false;
            }
        }

        /// <summary>
        /// Update the converters for axis and graph
        /// </summary>
        /// <param name="graphSize"></param>
        public virtual void UpdateAxisConverters(Size graphSize)
        {
            if (graphSize.Width <= 0 || graphSize.Height <= 0)
            {
                return;
            }
            if (XMin > XMax || YMin > YMax)
            {
                return;
            }
            //update size - so we can add new converters
            CachedSize = graphSize;
            IGraphViewConverter localXConverter = XConverter;
            IGraphViewConverter localYConverter = YConverter;
            // Works on local copies because a property cannot be passed by ref. The properties are
            // set only when a change is reported.
            if (UpdateAxisConverters(graphSize, CreateXConverter, CreateYConverter, ref localXConverter, ref localYConverter))
            {
                //update
                XConverter = localXConverter;
                YConverter = localYConverter;
                // Runs after both converters are set, so every shape gets a matching pair.
                UpdConvertersOnAllShapes();
            }
        }

        private void UpdateAxisConverters()
        {
            // Before any valid size arrives, CachedSize is the default 0 by 0 and the update
            // returns early.
            UpdateAxisConverters(this.CachedSize);
        }

        /// <summary>
        /// Get or set cached size of control to allow update on changes to axis
        /// </summary>
        protected Size CachedSize
        {
            get;
            set;
        }

        protected virtual void shapes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                //pass the current converters to each new shape
                foreach (var newItem in e.NewItems)
                {
                    IGraphShape shape = newItem as IGraphShape;
                    if (shape != null)
                    {
                        // New shapes get the current converters at once. Existing shapes are
                        // updated only when the converters change.
                        shape.UpdateConverters(XConverter, YConverter);
                    }
                }
            }
            OnShapesUpdated();
        }

        protected virtual void UpdConvertersOnAllShapes()
        {
            //update converters on all shapes
            foreach (IGraphShape shape in Shapes)
            {
                shape.UpdateConverters(XConverter, YConverter);
            }
        }

        protected virtual IGraphViewConverter CreateXConverter(double width, double xMin, double xMax)
        {
            string debugString = this.GetType() + " - CreateXConverter";
            return new LinearGraphConverter(width, xMin, xMax, true, debugString);
        }

        protected virtual IGraphViewConverter CreateYConverter(double height, double yMin, double yMax)
        {
            return new LinearGraphConverter(height, yMin, yMax, false, this.GetType() + " - CreateYConverter");
        }

        public string DebugString
        {
            get;
            private set;
        }
    }
}
