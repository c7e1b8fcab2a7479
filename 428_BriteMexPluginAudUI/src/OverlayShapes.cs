using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using BriteMex.BaseGraph;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// An overlay line: a base-graph polyline in the given colour that puts itself on its shape
  /// layer while shown. A line without a layer (a member of a ShapeCollection) is placed by its
  /// collection.
  /// </summary>
  class PolyLineShape : BriteMex.BaseGraph.PolyLineShape
  {
    private readonly ShapeCollection shapeLayer;
    private bool show = true;

    internal PolyLineShape(Color color, ShapeCollection shapeLayer)
    {
      // Color.Empty gives no line, only the point symbols.
      Pen = color.IsEmpty ? null : new Pen(color);
      this.shapeLayer = shapeLayer;
    }

    /// <summary>
    /// Adds the line to its layer or takes it off.
    /// </summary>
    public bool Show
    {
      get { return show; }
      set
      {
        if (show == value)
          return;
        show = value;
        UpdateShapes();
      }
    }

    /// <summary>
    /// Brings the layer in line with Show after the points were set.
    /// </summary>
    internal void UpdateShapes()
    {
      if (shapeLayer == null)
        return;
      if (show && !shapeLayer.Contains(this))
        shapeLayer.Add(this);
      else if (!show && shapeLayer.Contains(this))
        shapeLayer.Remove(this);
    }

    public override void Dispose()
    {
      if (shapeLayer != null && shapeLayer.Contains(this))
        shapeLayer.Remove(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// An overlay area: a base-graph polygon filled with the given colour that puts itself on its
  /// shape layer while shown; without a layer its collection places it.
  /// </summary>
  class FillPolygonShape : BriteMex.BaseGraph.FillPolygonShape
  {
    private readonly ShapeCollection shapeLayer;
    private bool show = true;

    internal FillPolygonShape()
    {
    }

    internal FillPolygonShape(Color color, ShapeCollection shapeLayer)
    {
      Color = color;
      this.shapeLayer = shapeLayer;
    }

    /// <summary>
    /// The fill colour.
    /// </summary>
    public Color Color
    {
      get
      {
        SolidBrush solidBrush = Brush as SolidBrush;
        return solidBrush == null ? Color.Empty : solidBrush.Color;
      }
      set { Brush = new SolidBrush(value); }
    }

    public bool Show
    {
      get { return show; }
      set
      {
        if (show == value)
          return;
        show = value;
        UpdateShapes();
      }
    }

    internal void UpdateShapes()
    {
      if (shapeLayer == null)
        return;
      if (show && !shapeLayer.Contains(this))
        shapeLayer.Add(this);
      else if (!show && shapeLayer.Contains(this))
        shapeLayer.Remove(this);
    }
  }

  /// <summary>
  /// A group of overlay shapes (fills, texts, pictures) shown and hidden together on one shape
  /// layer. Shapes added are placed on the layer by UpdateShapes while the group is shown.
  /// </summary>
  class ShapeCollection<T> : IEnumerable<T>, IDisposable where T : Shape
  {
    private readonly List<T> shapes = new List<T>();
    private readonly ShapeCollection shapeLayer;
    protected bool show = true;

    internal ShapeCollection(ShapeCollection shapeLayer)
    {
      this.shapeLayer = shapeLayer;
    }

    public bool Show
    {
      get { return show; }
      set
      {
        if (show == value)
          return;
        show = value;
        UpdateShapes();
      }
    }

    protected void Add(T shape)
    {
      shapes.Add(shape);
    }

    /// <summary>
    /// Puts the shapes on the layer while shown and takes them off while hidden.
    /// </summary>
    protected void UpdateShapes()
    {
      if (shapeLayer == null)
        return;
      foreach (T shape in shapes)
      {
        if (show && !shapeLayer.Contains(shape))
          shapeLayer.Add(shape);
        else if (!show && shapeLayer.Contains(shape))
          shapeLayer.Remove(shape);
      }
    }

    /// <summary>
    /// Takes the shapes off the layer and forgets them.
    /// </summary>
    protected void RemoveShapes()
    {
      if (shapeLayer != null)
      {
        foreach (T shape in shapes)
        {
          if (shapeLayer.Contains(shape))
            shapeLayer.Remove(shape);
        }
      }
      shapes.Clear();
    }

    public IEnumerator<T> GetEnumerator()
    {
      return shapes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public void Dispose()
    {
      foreach (T shape in shapes)
      {
        IDisposable disposable = shape as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }
      RemoveShapes();
    }
  }
}
