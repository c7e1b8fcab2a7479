/*
 * Maps graph values to screen pixels and back along one axis, on a linear or natural-log scale,
 * with optional direction inversion, zoom and pan. Minimum, Maximum, Logarithmic and the screen
 * range all feed RecalculateScale, which derives the units-per-pixel factor and the visible window
 * (linMin/linMax or logMin/logMax) that ToScreen and ToGraph read. Zooming and panning work
 * against reference window bounds that are captured when ZoomReferencePosition is set, so that
 * property must be set before Zoom or Pan. Every change to appearance or scale raises Invalidated
 * or InvalidatedVolatile for the owner to repaint.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace BriteMex.BaseGraph
{
  [TypeConverter( typeof( MemberConverter ) )]
  public class Axis:IDisposable
  {
    // 1 scale has the start and end value which defines its range on the screen.
    private float		logPanOffsetZoomed;
    private float		linPanOffsetZoomed;
    private float		currentCursorPositionInGraph;
    /// <summary>
    /// Graph units per pixel, negative when inverse; scale is scaleUnzoomed divided by zoom.
    /// </summary>
    private double	scale = 1;
    private double	scaleUnzoomed = 1;
    private float		minimum;
    private float		maximum=1;
    /// <summary>
    /// Visible window bounds; the log ones are natural logarithms of graph values.
    /// </summary>
    private double	logMin = 1;
    private double	logMax = 1;
    private double	logMinUnzoomed = 1;
    private double	logMaxUnzoomed = 1;
    private double	linMax = 1;
    private double	linMin = 1;
    private bool		logarithmic;
    private float		zoom=1;
    private float		zoomReferencePosition=1;
    /// <summary>
    /// Window bounds captured by ZoomReferencePosition, or reset to the full range by Minimum,
    /// Maximum and Logarithmic; zoom and pan are computed relative to them.
    /// </summary>
    private double	logMinReference = 1;
    private double	logMaxReference = 1;
    private double	linMinReference = 1;
    private double	linMaxReference = 1;
    int minimumScreenValue;
    int maximumScreenValue=1;
    private bool		inverse;
    private string	unit = string.Empty;
    private StringAlignment unitAlignment = StringAlignment.Center;
    private TickMarkCollection tickMarks;
    private bool		legendsVisible=true;
    private Font		font=SystemFonts.DialogFont;
    /// <summary>
    /// Cached font handle made on demand by HFont and released when Font changes.
    /// </summary>
    private IntPtr		hFont = IntPtr.Zero;
    private Color		unitColor = SystemColors.ControlText;
    private bool disposed = false;

    internal Axis(bool inverse)
    {
      this.inverse = inverse;
          
      tickMarks = new TickMarkCollection();
      tickMarks.Invalidated +=new EventHandler(TickMarks_Invalidated);
    }

    // Pan our scale to the reference position.
    public void Pan(int currentCursorPosition, int referenceCursorPosition)
    {
      // At zoom 1 the window already spans the whole range, so panning is ignored.
      if( this.Zoom != 1 ) 
      {                                                     // if zoom level is not at 1.
        // Both cursors are converted on the unzoomed scale, so the offset is the drag distance in
        // full-range graph units, shrunk by zoom to match the narrower window.
        currentCursorPositionInGraph = this.ToGraphUnzoomed(currentCursorPosition);
        float referenceCursorPositionInGraph = this.ToGraphUnzoomed(referenceCursorPosition);
        if( logarithmic ) 
          logPanOffsetZoomed = (float)(Math.Log( currentCursorPositionInGraph ) - Math.Log( referenceCursorPositionInGraph ))/zoom;
        else
          linPanOffsetZoomed = (currentCursorPositionInGraph - referenceCursorPositionInGraph)/zoom;
        this.RecalculateScale();
      }
    }

    internal void RecalculateScale()
    {
      if( inverse )
        scaleUnzoomed = -(this.Size / this.ScreenSize);
      else
        scaleUnzoomed = (this.Size / this.ScreenSize);
      // Example: range 0..100 over 200 pixels gives scaleUnzoomed 0.5; at zoom 2 the scale is 0.25
      // and the visible span is 50.
      scale = scaleUnzoomed / zoom;
      if( logarithmic )
      {
        // With a non-positive minimum the logarithm is undefined, so the log window keeps its
        // previous values.
        if( minimum > 0 )
        {
          double logScale = (Math.Log(this.maximum) - Math.Log(this.minimum) )/zoom;
          logMin = logMinReference - logPanOffsetZoomed;
          logMax = logMin + logScale;
          if( logMax > Math.Log(this.maximum) )
          {
            logMax = Math.Log(this.maximum);
            logMin = logMax - logScale;
          }
          if(Math.Log(this.minimum) - logMin > 0)
          {
            logMin = Math.Log(this.minimum);
            logMax = logMin + logScale;
          }
        }
      }
      else
      {
        // Local span of the visible window, hiding the field of the same name.
        float scale = (maximum - minimum)/zoom;
        linMin = linMinReference - linPanOffsetZoomed;
        linMax = linMin + scale;
        // Clamping keeps the window inside minimum..maximum without changing its width. Example:
        // span 50, linMinReference 0 and offset -70 give 70..120, clamped to 50..100.
        if( linMax > this.maximum )
        {
          linMax = this.maximum;
          linMin = linMax - scale;
        }
        if((this.minimum - linMin) > 0)
        {
          linMin = minimum;
          linMax = linMin + scale;
        }
      }
      // Scale changes are reported as non-volatile invalidations.
      this.Invalidate(false);
    }

    internal float Zoom
    {
      get { return zoom; }
      set 
      { 
        zoom = value;
        // The offset is chosen so that the reference position keeps its fractional place in the
        // window. Linear example: minimum 0, reference 40, zoom 2 gives linMin 40 - 40/2 = 20 and
        // window 20..70, where 40 still sits at 40%. The log branch does the same in log space.
        if(Logarithmic)
          logPanOffsetZoomed = (float)(logMinReference - 
            ((Math.Log( zoomReferencePosition ) * zoom - Math.Log( zoomReferencePosition )) / zoom) - 
            Math.Log(minimum)/zoom);
        else
          linPanOffsetZoomed = (float)linMinReference + (zoomReferencePosition - minimum)/(zoom) - zoomReferencePosition;
        this.RecalculateScale();
      }
    }

    internal float ZoomReferencePosition
    {
      get {return zoomReferencePosition;}
      set
      {
        // Snapshots the current window so later Zoom and Pan changes start from it.
        zoomReferencePosition = value;
        if(Logarithmic)
        {
          logMinReference = logMin;
          logMaxReference = logMax;
        }
        else
        {
          linMinReference = linMin;
          linMaxReference = linMax;
        }
      }
    }

    [Category("Behaviour"), Bindable(true),
    Description("Maximum scale value"),
    DefaultValueAttribute( (float) 1),
    System.ComponentModel.NotifyParentProperty(true)]
    public float Maximum 
    {
      get { return maximum; }
      set
      { 
        // In log mode a non-positive value throws before anything is stored.
        if(logarithmic) 
        {
          if(value <=0)
            throw new ArgumentOutOfRangeException("Logarithms must be positive");
          logMaxUnzoomed = Math.Log( value ); 
          logMaxReference = logMaxUnzoomed;
        }
        // Changing the range resets the reference window to the full range, discarding the
        // previous zoom reference.
        maximum = value;
        linMaxReference = maximum;
        this.RecalculateScale();
      }
    }

    [Category("Behaviour"), Bindable(true),
    Description("Minimum scale value"),
    DefaultValueAttribute( (float) 0),
    System.ComponentModel.NotifyParentProperty(true)]
    public float Minimum
    {
      get { return minimum; }
      set
      { 
        if(logarithmic) 
        {
          if(value <=0)
            throw new ArgumentOutOfRangeException("Logarithms must be positive");
          logMinUnzoomed = Math.Log( value ); 
          logMinReference = logMinUnzoomed;
        }
        minimum = value;
        linMinReference = minimum;
        this.RecalculateScale();
      }
    }

    internal float Size
    {
      get { 
        // Span of the full range in the units the scale uses: natural-log units when logarithmic.
        if(logarithmic) return (float)(Math.Log(maximum)-Math.Log(minimum));
        return maximum-minimum; }
    }

    [Category("Behaviour"), Bindable(true),
    Description("Use linear or logarithmic scale"),
    DefaultValue(false),
    System.ComponentModel.NotifyParentProperty(true)]
    public bool Logarithmic
    {
      get { return logarithmic; }
      set 
      { 
        // Validation is based on the mode held before this assignment.
        if(logarithmic) 
        {
          if(minimum<=0 || maximum <=0)
            throw new ArgumentOutOfRangeException("Logarithms must be positive");
        }
        logarithmic = value; 
        // Log bounds are only derived when both ends are positive; otherwise the previous log
        // values remain.
        if(logarithmic && minimum > 0 && maximum > 0)
        {
          logMinUnzoomed = Math.Log( minimum );
          logMaxUnzoomed = Math.Log( maximum );
          logMinReference = logMinUnzoomed;
          logMaxReference = logMaxUnzoomed;
        }
        this.RecalculateScale();
      }
    }

    internal int MinimumScreenValue
    {
      get { return this.minimumScreenValue; }
      set { this.minimumScreenValue = value; this.RecalculateScale(); }
    }

    internal int MaximumScreenValue
    {
      get { return this.maximumScreenValue; }
      set { this.maximumScreenValue = value; this.RecalculateScale(); }
    }

    internal int ScreenSize
    {
      get { return this.maximumScreenValue-this.minimumScreenValue; }
    }

    [Category("Behaviour"), Bindable(true),
    DefaultValue(""),
    System.ComponentModel.NotifyParentProperty(true)]
    public string Unit
    {
      get { return unit; }
      set 
      { 
        unit = value;
        this.Invalidate(false);
      }
    }

    public StringAlignment UnitAlignment
    {
      get { return unitAlignment; }
      set { unitAlignment = value; }
    }

    public bool Inverse
    {
      get { return inverse; }
      set 
      { 
        inverse = value; 
        this.RecalculateScale();
      }
    }

    /// <summary>
    /// Offsets the value from the window edge at the start of the screen range and divides by
    /// scale. Example: linMin 50, scale 0.25, value 75 gives 100 pixels past minimumScreenValue.
    /// When inverse, the scale is negative and measuring starts from the window maximum, so linMax
    /// lands on minimumScreenValue.
    /// </summary>
    public int ToScreen( float graphValue )
    {
      if( logarithmic )
      {
        if( graphValue <= 0 )
          throw new ArgumentOutOfRangeException("Logarithms must be positive");
        if( inverse )
          return (Convert.ToInt32( (Math.Log( graphValue ) - logMax) / scale) + this.minimumScreenValue);
        else
          return (Convert.ToInt32( (Math.Log( graphValue ) - logMin) / scale) + this.minimumScreenValue);
      }
      else
      {
        if( inverse )
          return (Convert.ToInt32( (graphValue - linMax) / scale ) + this.minimumScreenValue);
        else
          return (Convert.ToInt32( (graphValue - linMin) / scale ) + this.minimumScreenValue);
      }
    }

    /// <summary>
    /// Same mapping over the full unzoomed range, ignoring zoom and pan.
    /// </summary>
    public int ToScreenUnzoomed( float graphValue )
    {
      if( logarithmic )
      {
        if( graphValue <= 0 )
          throw new ArgumentOutOfRangeException("Logarithms must be positive");
        if( inverse )
          return (Convert.ToInt32( (Math.Log( graphValue ) - logMaxUnzoomed) / scaleUnzoomed ) + this.minimumScreenValue);
        else
          return (Convert.ToInt32( (Math.Log( graphValue ) - logMinUnzoomed) / scaleUnzoomed) + this.minimumScreenValue);
      }
      else
      {
        if( inverse )
          return (Convert.ToInt32( (graphValue - maximum) / scaleUnzoomed ) + this.minimumScreenValue);
        else
          return (Convert.ToInt32( (graphValue - minimum) / scaleUnzoomed ) + this.minimumScreenValue);
      }
    }

    /// <summary>
    /// Inverse of ToScreen: pixels times scale are added to the window edge, then exponentiated
    /// when logarithmic.
    /// </summary>
    public float ToGraph( int screenPos )
    {
      if( logarithmic )
      {
        if(inverse)
          return (float)Math.Exp(((screenPos-this.minimumScreenValue) * scale) + logMax);
        else
          return (float)Math.Exp(((screenPos-this.minimumScreenValue) * scale) + logMin);
      }
      else
      {
        if(inverse)
          return (float)(((screenPos-this.minimumScreenValue) * scale) + linMax);
        else
          return (float)(((screenPos-this.minimumScreenValue) * scale) + linMin);
      }
    }

    /// <summary>
    /// Inverse of ToScreenUnzoomed; Pan uses it so cursor positions are measured on the full range.
    /// </summary>
    public float ToGraphUnzoomed(int screenPos) 
    {
      if( logarithmic ) 
      {
        if(inverse)
          return (float)Math.Exp(((screenPos-this.minimumScreenValue) * scaleUnzoomed) + logMaxUnzoomed);
        else
          return (float)Math.Exp(((screenPos-this.minimumScreenValue) * scaleUnzoomed) + logMinUnzoomed);
      }
      else
      {
        if(inverse)
          return (float)(((screenPos-this.minimumScreenValue) * scaleUnzoomed) + maximum);
        else
          return (float)(((screenPos-this.minimumScreenValue) * scaleUnzoomed) + minimum);
      }
    }

    [Category("Appearance"), Bindable(true),
    Description("Show Text Legends"),
    DefaultValue(true),
    System.ComponentModel.NotifyParentProperty(true)]
    public bool LegendsVisible
    {
      get { return legendsVisible; }
      set 
      { 
        legendsVisible = value; 
        this.Invalidate(false);
      }
    }

    [Browsable(false)]
    public TickMarkCollection TickMarks{
      get{return tickMarks ;}
    }
	
    /// <summary>
    /// The Volatile flag selects which event is raised, letting the owner handle volatile repaints
    /// separately.
    /// </summary>
    internal void Invalidate(bool Volatile)
    {
      if( Volatile )
      {
        if(this.InvalidatedVolatile != null)
          this.InvalidatedVolatile( this, EventArgs.Empty ); 
      }
      else
      {
        if(this.Invalidated != null)
          this.Invalidated( this, EventArgs.Empty );
      }
    }
    public event EventHandler Invalidated;
    public event EventHandler InvalidatedVolatile;
    private void TickMarks_Invalidated(object sender, System.EventArgs e)
    {
      // A tick mark passes on its own Volatile flag; any other sender counts as non-volatile.
      if( sender is TickMark)
        this.Invalidate(((TickMark)sender).Volatile);
      else
        this.Invalidate(false);
    }

    [Category("Appearance"),
    System.ComponentModel.NotifyParentProperty(true)]
    public Font Font
    {
      get {return font;}
      set 
      {
        font = value;
        // The cached handle is deleted and cleared so the next HFont read builds one from the new
        // font.
        if( hFont != IntPtr.Zero)
        {
          NativeMethods.DeleteObject(hFont);
          hFont = IntPtr.Zero;
        }
        this.Invalidate(false);
      }
    }

    internal IntPtr HFont
    {
      get { 
      // Created lazily from the current font and reused until Font is set again.
      if( this.hFont == IntPtr.Zero )
          this.hFont = font.ToHfont();
        return hFont ; 
      }
    }


    public Color Color
    {
      get { return unitColor; }
      set 
      { 
        unitColor = value; 
        this.Invalidate(false);
      }
    }

    /// <summary>
    /// The finalizer goes through Dispose, so the font handle is also released when Dispose was
    /// never called.
    /// </summary>
    ~ Axis()
    {
      this.Dispose();
    }
    
    public void Dispose()
    {
      // The flag makes repeated calls harmless; setting Font to null releases the cached handle.
      if(!this.disposed)
      {
        this.disposed = true;
        this.Font = null;
        GC.SuppressFinalize(this);
      }
    }
  }
}
