/*
 * Three overlay shapes for the audiogram: a dotted crosshair, a circle around the masking level,
 * and the stimulus symbol. Each keeps its Position in graph coordinates (frequency, level), and
 * the transformer turns it into screen pixels when it is drawn. Setters call OnInvalidate so the
 * graph redraws. Each shape has a GDI+ Draw and a Direct2D Draw that follow the same rules:
 * nothing is drawn while hidden, while printing, or when the point falls outside the plot area.
 * IsNearby is false for all of them, and StimulusMarkerShape owns an image that Dispose releases.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using BriteMex.BaseGraph;
using BriteMex.D3DBase;
using BriteMex.Plugin.Aud.Data.Configuration;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// The cursor of the audiogram: a horizontal and a vertical line through Position (frequency,
  /// level) across the plot area, drawn with Pen while Visible.
  /// </summary>
  public class CrosshairShape : Shape
  {
    private PointF position;
    private bool visible;
    /// <summary>
    /// The default is a one-pixel black dotted line; a pen set through Pen is used from the next
    /// draw on.
    /// </summary>
    private System.Drawing.Pen pen = new System.Drawing.Pen(Color.Black, 1) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };

    public CrosshairShape()
    {
      // It moves with every key press, so only the volatile layer is redrawn.
      Volatile = true;
    }

    public PointF Position
    {
      get { return position; }
      set
      {
        // Setting the same position again, for example on a key press that does not move the
        // cursor, causes no redraw.
        if (position == value)
          return;
        position = value;
        OnInvalidate();
      }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value)
          return;
        visible = value;
        OnInvalidate();
      }
    }

    public System.Drawing.Pen Pen
    {
      get { return pen; }
      set
      {
        // There is no equality check here, so every assignment asks for a redraw.
        pen = value;
        OnInvalidate();
      }
    }

    public override void Draw(PaintEventArgs pe, ITransformer transformer)
    {
      GenericDraw(pe, transformer);
    }

    public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
    {
      GenericDraw(renderTarget, transformer);
    }

    /// <summary>
    /// The method is generic so that one body serves both the PaintEventArgs and the
    /// BitmapRenderTarget overload; DrawHelper.DrawLine receives whichever target was passed.
    /// </summary>
    private void GenericDraw<T>(T drawObject, ITransformer transformer)
    {
      // Returning early during printing keeps the cursor off printed audiograms.
      if (!visible || transformer.PrintInProgress)
        return;

      Rectangle bounds = transformer.ScreenBounds;
      Point center = transformer.ToScreen(position);
      // A point outside the plot, such as a level off the scale, hides both lines instead of
      // clamping them to the edge.
      if (!bounds.Contains(center))
        return;

      // Each line runs the full width or height of the plot area, not just the neighbourhood of
      // the point.
      DrawHelper.DrawLine(drawObject, pen, new Point(bounds.Left, center.Y), new Point(bounds.Right, center.Y));
      DrawHelper.DrawLine(drawObject, pen, new Point(center.X, bounds.Top), new Point(center.X, bounds.Bottom));
    }

    public override bool IsNearby(Point screenPoint, ITransformer transformer)
    {
      // The shape reports no hit for any point, so it never reacts to the mouse.
      return false;
    }
  }

  /// <summary>
  /// The circle around the masking level of the current frequency, DiskSize pixels across, drawn
  /// with Pen while Visible.
  /// </summary>
  public class MaskingDiskShape : Shape
  {
    private PointF position;
    private bool visible;
    /// <summary>
    /// The default diameter is 8 pixels.
    /// </summary>
    private float diskSize = 8f;
    private System.Drawing.Pen pen = new System.Drawing.Pen(Color.Black, 1);

    public MaskingDiskShape()
    {
      Volatile = true;
    }

    public PointF Position
    {
      get { return position; }
      set
      {
        if (position == value)
          return;
        position = value;
        OnInvalidate();
      }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value)
          return;
        visible = value;
        OnInvalidate();
      }
    }

    /// <summary>
    /// The diameter in pixels.
    /// </summary>
    public float DiskSize
    {
      get { return diskSize; }
      set
      {
        diskSize = value;
        OnInvalidate();
      }
    }

    public System.Drawing.Pen Pen
    {
      get { return pen; }
      set
      {
        pen = value;
        OnInvalidate();
      }
    }

    public override void Draw(PaintEventArgs pe, ITransformer transformer)
    {
      Rectangle disk;
      if (!GetDisk(transformer, out disk))
        return;
      pe.Graphics.DrawEllipse(pen, disk);
    }

    public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
    {
      Rectangle disk;
      if (!GetDisk(transformer, out disk))
        return;
      // The ellipse is rebuilt from the centre and radii of the same rectangle. For example,
      // (96,196,8,8) gives centre (100,200) and radii 4. A brush is made for each draw and
      // disposed afterwards.
      using (var brush = renderTarget.CreateBrush(pen.Color))
        renderTarget.DrawEllipse(D2DUtility.CreateD2Elipse(disk.X + disk.Width / 2, disk.Y + disk.Height / 2, disk.Width / 2, disk.Height / 2), brush, pen.Width);
    }

    private bool GetDisk(ITransformer transformer, out Rectangle disk)
    {
      disk = Rectangle.Empty;
      if (!visible || transformer.PrintInProgress)
        return false;
      Point center = transformer.ToScreen(position);
      if (!transformer.ScreenBounds.Contains(center))
        return false;
      // The size is rounded and then halved with integer division. With centre (100,200) and
      // DiskSize 8.6, size is 9 and the rectangle is (96,196,9,9), so an odd size sits half a
      // pixel right of and below the centre.
      int size = (int)Math.Round(diskSize);
      disk = new Rectangle(center.X - size / 2, center.Y - size / 2, size, size);
      return true;
    }

    public override bool IsNearby(Point screenPoint, ITransformer transformer)
    {
      return false;
    }
  }

  /// <summary>
  /// The marker of the level being presented: the stimulus symbol (images\Stimulus.emf beside the
  /// symbol folder, as the ABLB marker uses) in Color, MarkerSize pixels high, at Position while
  /// Visible.
  /// </summary>
  public class StimulusMarkerShape : Shape, IDisposable
  {
    /// <summary>
    /// This path is relative to the parent folder of the symbol folder, not to the symbol folder
    /// itself.
    /// </summary>
    private const string StimFileName = @"images\Stimulus.emf";

    private readonly string fullPathStimFileName;
    private PointF position;
    private bool visible;
    private float markerSize = 15f;
    private Color color;
    private Image image;

    /// <param name="volatileShape">Drawn on the volatile layer (redrawn alone as it moves).</param>
    /// <param name="color">The colour of the marker.</param>
    public StimulusMarkerShape(bool volatileShape, Color color)
    {
      Volatile = volatileShape;
      // The appended "\.." is resolved by GetFullPath; a symbol path ending in ...\Symbols yields
      // its parent folder, and images\Stimulus.emf is joined to that.
      string pth = Path.GetFullPath(SymbolAppearance.SymbolPath + @"\..");
      fullPathStimFileName = Path.Combine(pth, StimFileName);
      // Assigning through the property loads the image. Because image is still null, the setter's
      // early return cannot skip the load, even when color equals the field's default.
      Color = color;
    }

    public PointF Position
    {
      get { return position; }
      set
      {
        if (position == value)
          return;
        position = value;
        OnInvalidate();
      }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value)
          return;
        visible = value;
        OnInvalidate();
      }
    }

    /// <summary>
    /// The height in pixels.
    /// </summary>
    public float MarkerSize
    {
      get { return markerSize; }
      set
      {
        markerSize = value;
        OnInvalidate();
      }
    }

    /// <summary>
    /// A new colour recolours the symbol image.
    /// </summary>
    public Color Color
    {
      get { return color; }
      set
      {
        // The setter returns early only when the colour is unchanged and an image exists, so
        // setting it again retries a load that found no file.
        if (color == value && image != null)
          return;
        color = value;
        // The old image is released before the new one replaces it.
        if (image != null)
          image.Dispose();
        // Without the symbol file there is no image, and nothing is drawn.
        image = File.Exists(fullPathStimFileName) ? SymbolAppearance.CreateImageFromFile(fullPathStimFileName, color) : null;
        OnInvalidate();
      }
    }

    public override void Draw(PaintEventArgs pe, ITransformer transformer)
    {
      GenericDraw(pe, transformer);
    }

    public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
    {
      GenericDraw(renderTarget, transformer);
    }

    private void GenericDraw<T>(T drawObject, ITransformer transformer)
    {
      if (!visible || image == null || transformer.PrintInProgress)
        return;
      Point screenPoint = transformer.ToScreen(position);
      if (!transformer.ScreenBounds.Contains(screenPoint))
        return;
      // A symbol wrapping the image is created and disposed on every draw, and it is drawn square
      // at markerSize by markerSize pixels.
      using (LinePointSymbol symbol = new LinePointSymbol(image))
      {
        symbol.ImageSize = new System.Drawing.SizeF(markerSize, markerSize);
        symbol.Draw<T>(drawObject, screenPoint);
      }
    }

    public override bool IsNearby(Point screenPoint, ITransformer transformer)
    {
      return false;
    }

    /// <summary>
    /// After Dispose the marker draws nothing until a Color assignment loads the image again.
    /// </summary>
    public void Dispose()
    {
      if (image != null)
      {
        image.Dispose();
        image = null;
      }
    }
  }
}
