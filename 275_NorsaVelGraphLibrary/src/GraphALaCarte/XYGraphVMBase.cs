using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using NorsaVel.GraphLibrary.Converters;
using NorsaVel.WpfMvvm;

namespace NorsaVel.GraphLibrary.GraphALaCarte {

  public class Helpers {

    public static bool NearlyEquals(double a, double b) {

      // Compares to 4 decimal places. For example, 1.00004 and 1.00001 both round to 10000 and
      // count as equal.
      double aCond = Math.Round(a * 1.0e4);
      double bCond = Math.Round(b * 1.0e4);
      return aCond == bCond;
    }


    public static bool AreApproxEqual(double d1, double d2, double epsilon = 1.0e-10)
    {
      //Edge cases
      if (Double.IsNaN(d1) && Double.IsNaN(d2))
      {
        return true;
      }

      return (IsApproxZero(d1 - d2, epsilon));
    }

    static bool IsApproxZero(double d, double epsilon = 1.0e-10)
    {
      // Both bounds are exclusive, so a difference of exactly epsilon does not count as equal.
      return (d > -epsilon && d < epsilon);
    }
  }

  abstract class IXYGraphVMBaseContract : IXYGraphVMBase {

    public ObservableCollection<IGraphLayer> Shapes { get { return null; } }

    public ICommand GraphLoadedCommand { get { return null; } }

    public ICommand LayoutUpdatedCommand { get { return null; } }

    public double XMin { get {return 0.0;} }

    public double XMax { get { return 0.0; } }

    public double YMin { get { return 0.0; } }

    public double YMax { get { return 0.0; } }

    public IGraphViewConverter XConverter { get{return null;} }

    public IGraphViewConverter YConverter { get{return null;} }

  }

  /// <summary>
  /// Base view model system for an XY Graph.
  /// </summary>
  public class XYGraphMultiViewVMBase : ViewModelBase {

    /// <summary>
    /// Constructor
    /// </summary>
    public XYGraphMultiViewVMBase(){

      Shapes = new ObservableCollection<IGraphLayer>();
    }
         
    /// <summary>
    /// Minimum defined value of X.
    /// </summary>
    public double XMin { 
      get { return GetValue<double>("XMin"); }
      set { SetValue<double>("XMin", value); }
    }

    /// <summary>
    /// Maximum defined value of X.
    /// </summary>
    public double XMax { 
      get { return GetValue<double>("XMax"); }
      set { SetValue<double>("XMax", value); }
    }

    /// <summary>
    /// Minimum defined value of Y.
    /// </summary>
    public double YMin { 
      get { return GetValue<double>("YMin"); }
      set { SetValue<double>("YMin", value); }
    }
        
    /// <summary>
    /// Maximum defined value of Y.
    /// </summary>
    public double YMax { 
      get { return GetValue<double>("YMax"); }
      set { SetValue<double>("YMax", value); }
    }

    /// <summary>
    /// A collection of <see cref="IGraphLayer"/> shapes.
    /// </summary>
    /// <remarks>When modifying, use the AddShape,IGraphLayer and RemoveShape,IGraphLayer methods.</remarks>
    public ObservableCollection<IGraphLayer> Shapes {
      get { return GetValue<ObservableCollection<IGraphLayer>>("Shapes"); }
      private set { SetValue<ObservableCollection<IGraphLayer>>("Shapes", value); }
    }

    /// <summary>
    /// Work to update the converters
    /// </summary>
    public bool UpdateAxisConverters(Size graphSize,
        Func<double, double, double, IGraphViewConverter> CreateXConv,
        Func<double, double, double, IGraphViewConverter> CreateYConv, ref IGraphViewConverter XConverter, ref IGraphViewConverter YConverter) {
      
      // A zero or negative size would produce a converter with no span.
      if (graphSize.Width <= 0 || graphSize.Height <= 0) {
        return false;
      }

      // An inverted range is refused. An equal min and max is still let through.
      if (XMin > XMax || YMin > YMax) {
        return false;
      }

      IGraphViewConverter xToWorkWith = CreateXConv(graphSize.Width, XMin, XMax);
      IGraphViewConverter yToWorkWith = CreateYConv(graphSize.Height, YMin, YMax);

      // The stored converters are swapped only when either axis actually changed, and then both
      // are swapped together. The true result tells the caller to push them to the layers.
      if (!XConverter.NearlyEquals(xToWorkWith) || !YConverter.NearlyEquals(yToWorkWith)) {
        XConverter = xToWorkWith;
        YConverter = yToWorkWith;

        return true;
      }


      return false;
    }
  }


  /// <summary>
  /// Base view model system for an XY Graph. Handles load events, size changes, and redraws over the shape list.
  /// </summary>
  public class XYGraphVMBase : XYGraphMultiViewVMBase {

    /// <summary>
    /// Constructor
    /// </summary>
    public XYGraphVMBase(string debugString = "No debug string") : base(){

      // Each layer added gets the current converters as soon as it joins the collection.
      Shapes.CollectionChanged += shapes_CollectionChanged;

      XConverter = new NoConverter();
      YConverter = new NoConverter();

      LayoutUpdatedCommand = new DelegateCommand<object>(LayoutUpdated);
      GraphLoadedCommand = new DelegateCommand<RoutedEventArgs>(Loaded);
      SizeChangedCommand = new DelegateCommand<System.Windows.SizeChangedEventArgs>(SizeChanged);

      DebugString = debugString;

      PropertyChanged += XYGraphVMBase_PropertyChanged;
    }

    void XYGraphVMBase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {

      switch (e.PropertyName) {
        case "XMin":
        case "XMax":
        case "YMin":
        case "YMax":
          // A change to the range reuses the last good size, so converters are rebuilt without
          // waiting for a layout pass.
          UpdateAxisConverters();
          break;
        case "Shapes":
          OnShapesUpdated();
          break;
      }
    }
    
    /// <remarks>This is a very simple add of a shape that will not cause any updates. You must handle this.
    /// Typically this is useful when you need to add many shapes and do not want the code to <see cref="OnShapesUpdated"/>
    /// until complete.</remarks>
    public void AddShapeSimple(IGraphLayer shape) {
      // Adding still raises CollectionChanged, and that handler calls OnShapesUpdated as well.
      Shapes.Add(shape);
    }

    /// <remarks>This is a traditional add. <see cref="OnShapesUpdated"/> will be called.</remarks>
    public void AddShape(IGraphLayer shape) {
      Shapes.Add(shape);
      // CollectionChanged has already called OnShapesUpdated, so this call makes it run a second
      // time.
      OnShapesUpdated();

    }

    /// <remarks>This is a traditional clear. <see cref="OnShapesUpdated"/> will be called.</remarks>
    public void ClearShapes() {
      Shapes.Clear();
      OnShapesUpdated();
    }


    /// <remarks>This is a traditional remove. <see cref="OnShapesUpdated"/> will be called.</remarks>
    public void RemoveShape(IGraphLayer shape) {
      Shapes.Remove(shape);
      OnShapesUpdated();
    }
    /// <remarks>This is a traditional remove. <see cref="OnShapesUpdated"/> will be called.</remarks>
    public void RemoveShapeAt(int i) {
      Shapes.RemoveAt(i);
      OnShapesUpdated();
    }


    public virtual void OnShapesUpdated() { }


    /// <summary>
    /// Removes from the end until the count is countAfterRemoval. Each removal triggers
    /// OnShapesUpdated.
    /// </summary>
    public void RemoveFromTail(int countAfterRemoval) {

      int i = Shapes.Count -1;
      while (Shapes.Count > countAfterRemoval) {
        RemoveShapeAt(i);
        i--;
      }
    }

    public void RemoveShapes<T>() where T : IGraphLayer{

      // ToList takes a snapshot first, so removing items does not break the enumeration.
      var sel = Shapes.OfType<T>().ToList();
      foreach (var item in sel) {

        RemoveShape(item);
      }
    }


    public List<T> GetShapes<T>() where T : IGraphLayer {

      return Shapes.OfType<T>().ToList();
    }


    public T GetFirstShape<T>() where T : IGraphLayer {

      return Shapes.OfType<T>().FirstOrDefault();
    }



    /// <summary>
    /// Command that is invoked when the graph is loaded.
    /// </summary>
    public ICommand GraphLoadedCommand { 
        get { return GetValue<ICommand>("GraphLoadedCommand"); } 
        set { SetValue<ICommand>("GraphLoadedCommand", value); } 
      }


    bool _updatinglayout = false;
    protected virtual void Loaded(RoutedEventArgs a){

      FrameworkElement fe = (a.Source as FrameworkElement);
      if (fe==null){
        return;
      }

      if (!_updatinglayout){

        // NoConverter never matches a real converter, so the next update always builds fresh
        // converters and pushes them to every layer.
        XConverter = new NoConverter();
        YConverter = new NoConverter();

        UpdateAxisConverters(new Size(fe.ActualWidth, fe.ActualHeight));
      }

    }


    public ICommand LayoutUpdatedCommand { 
      get { return GetValue<ICommand>("LayoutUpdatedCommand"); } 
      set { SetValue<ICommand>("LayoutUpdatedCommand", value); } }

    /// <summary>
    /// Command that is invoked when the graph size changes.
    /// </summary>
    public ICommand SizeChangedCommand {
      get { return GetValue<ICommand>("SizeChangedCommand"); } 
      set { SetValue<ICommand>("SizeChangedCommand", value); } 
    }


    protected virtual void SizeChanged(System.Windows.SizeChangedEventArgs e){

      if (!_updatinglayout) {
        // The guard stops the layout updates raised by redrawing the layers from starting this
        // work again.
        _updatinglayout = true;
        UpdateAxisConverters(e.NewSize);
        _updatinglayout = false;
      }

    }


    protected virtual void LayoutUpdated(object sender){

      FrameworkElement fe = (sender as FrameworkElement);
      if (fe==null){
        return;
      }

      if (!_updatinglayout){
        _updatinglayout = true;
        UpdateAxisConverters(new Size(fe.ActualWidth, fe.ActualHeight));
        _updatinglayout = false;
      }
      
    }


    public virtual void UpdateAxisConverters(Size graphSize){

      //These can come out garbled due to the layout updater. Only process the sizes with sane results.
      if (graphSize.Width <= 0 || graphSize.Height <= 0) {
        return;
      }

      if (XMin > XMax || YMin > YMax) {
        return;
      }

      // Cached before the comparison, so later range changes redraw at this size.
      CachedSize = graphSize;

      IGraphViewConverter xToWorkWith = XConverter;
      IGraphViewConverter yToWorkWith = YConverter;

      if (UpdateAxisConverters(graphSize, CreateXConverter, CreateYConverter, ref xToWorkWith, ref yToWorkWith)) {
        XConverter = xToWorkWith;
        YConverter = yToWorkWith;

        UpdConvertersOnAllShapes();
      }
    }

    /// <summary>
    /// Before any valid size has been seen, CachedSize is zero and this returns without doing
    /// anything.
    /// </summary>
    void UpdateAxisConverters() {
      UpdateAxisConverters(CachedSize);
    }

    /// <summary>
    /// Cached size of the graph. This allows updating based on changes in the min-max values.
    /// </summary>
    public Size CachedSize { get; protected set; }

    protected virtual void shapes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {

      if (e.NewItems != null) {
        foreach (object o in e.NewItems) {
          IGraphLayer layer = o as IGraphLayer;
          if (layer != null) {
            layer.UpdateConverters(XConverter, YConverter);
          }
        }
      }


      OnShapesUpdated();
    }

    protected virtual void UpdConvertersOnAllShapes() {
      foreach (var shape in Shapes) {
        shape.UpdateConverters(XConverter, YConverter);
      }
    }

    protected virtual IGraphViewConverter CreateXConverter(double width, double xMin, double xMax) {

      string converterNotes = this.GetType() + " - CreateXConverter";
      return new LinearGraphConverter(width, xMin, xMax, true, converterNotes);
    }

    protected virtual IGraphViewConverter CreateYConverter(double height, double yMin, double yMax) {

      return new LinearGraphConverter(height, yMin, yMax, false, this.GetType() + " - CreateYConverter");
    }


    public string DebugString { get; private set; }



    public IGraphViewConverter XConverter {
      get { return GetValue<IGraphViewConverter>("XConverter"); }
      protected set { SetValue<IGraphViewConverter>("XConverter", value); }
    }

    public IGraphViewConverter YConverter {
      get { return GetValue<IGraphViewConverter>("YConverter"); }
      protected set { SetValue<IGraphViewConverter>("YConverter", value); }
    }

    public override void Teardown(){

      Shapes.CollectionChanged -= shapes_CollectionChanged;
      PropertyChanged -= XYGraphVMBase_PropertyChanged;
      base.Teardown();
    }


  }




  public class XYGraphWMarkersVMBase : XYGraphVMBase {

    public XYGraphWMarkersVMBase() : base(){

      var shapes = new ObservableCollection<IGraphLayer>();
      // Marker layers get the same handler, so they are given converters when added, and
      // OnShapesUpdated runs for them too.
      shapes.CollectionChanged += shapes_CollectionChanged;

      MarkerShapes = shapes;
    }

    public ObservableCollection<IGraphLayer> MarkerShapes {
      
      get { return GetValue<ObservableCollection<IGraphLayer>>("MarkerShapes"); }
      private set { SetValue<ObservableCollection<IGraphLayer>>("MarkerShapes", value); }
    }


    protected override void UpdConvertersOnAllShapes()
    {
      base.UpdConvertersOnAllShapes();
      foreach (var shape in MarkerShapes){
        shape.UpdateConverters(XConverter, YConverter);
      }
    }
  }





}
