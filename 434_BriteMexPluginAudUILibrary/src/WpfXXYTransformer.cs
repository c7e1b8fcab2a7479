/*
 * Maps between data and canvas coordinates. The x axis is a list of discrete, equal-width columns
 * (XColumns), each split into X2ColCnt sub-steps; y is linear between YMin and YMax, with YMin at
 * the bottom unless YInverse is set. The scales are computed only when CurveRect is assigned a new
 * value, so CurveRect should be set after the axis settings, and later changes to X2ColCnt, YMin
 * or YMax take effect only on the next differing CurveRect. XXPosition and XXYPoint carry a column
 * value plus a sub-step for that mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
#region Struct

[DebuggerDisplay("X = {X}, X2 = {X2}")]
public struct XXPosition
{
    public XXPosition(double x, double x2) : this()
    {
        X = x;
        X2 = x2;
    }
    public double X { get; set; }
    public double X2 { get; set; }
}
[DebuggerDisplay("X = {XX.X}, X2 = {XX.X2}, Y = {Y}")]
public struct XXYPoint
{
    public XXYPoint(double x, double x2, double y) : this()
    {
        XX = new XXPosition(x,x2);
        Y = y;
    }
    public XXPosition XX { get; set; }
    public double Y { get; set; }
}


#endregion


public class WpfXXYTransformer: IWpfTransformer
{
    #region
    //xscale is column width/dpixstep
    private double _xScale, _yScale;
    public double XScale { get {  return _xScale; } }
    public List<double> XColumns { get; private set; }
    public double X2ColCnt { get; set; }
    public double YScale { get { return _yScale; } }
    public double YMin { get; set; }
    public double YMax { get; set; }
    public bool YInverse { get; set; }
    private Rect curveRect;

    public Rect CurveRect 
    { 
        get { return this.curveRect; }
        set
        {
            if(curveRect != value)
            {
                curveRect = value;
                // Spreads the sub-steps 0 to X2ColCnt-1 over one column width. For example, a
                // width of 600 with 6 columns gives 100, and an X2ColCnt of 5 gives 25 per step;
                // an X2ColCnt of 1 divides by zero.
                _xScale = ColumnWidth / (X2ColCnt-1);
                // For example, a height of 300 over -10 to 120 gives about 2.31 units per y unit.
                _yScale = curveRect.Height / (YMax - YMin);
                 
                this.CurveRect = curveRect;
            }
        }
    }
    #endregion


    public WpfXXYTransformer(List<double> xColumns, 
        double x2ColCnt, double yMin, double yMax, bool yInverse=false)
    {
        // The columns are copied, so later changes to the caller's list do not move the mapping.
        this.XColumns = new List<double>();
        this.XColumns.AddRange(xColumns);
        this.X2ColCnt = x2ColCnt;
        this.YMin = yMin;
        this.YMax = yMax;
        this.YInverse = yInverse;
    }
    private double ColumnWidth
    {
        get
        {
            // Every column has the same width. An empty XColumns list divides by zero here.
            return (CurveRect.Right - CurveRect.Left) / XColumns.Count;
        }
    }
    public Point Canvas2Data(Point datapoint)
    {
        double x = Canvas2_P1(datapoint.X);
        double y = Canvas2_P2(datapoint.Y);            
        return new Point(x, y);
    }
    public double Canvas2_P1(double cx)
    {
        if(XColumns.Count == 0)
        {
            throw new IndexOutOfRangeException("The XColumns list is empty");
        }
        // The index comes from integer truncation, and anything past the last column is clamped to
        // it. For example, with a left edge of 50 and a column width of 100, cx = 275 gives index
        // 2.
        int xindex = (int)((cx - CurveRect.Left) / ColumnWidth);
        int discretIndex = xindex < XColumns.Count ? xindex : (XColumns.Count - 1);
        return XColumns[discretIndex];
    }
    public double Canvas2_P2(double cy)
    {            
        if (YInverse)
        {
            // The inverse of P2_2Canvas for the YInverse case, where y grows downward from Top.
            return (cy - CurveRect.Top) / _yScale + YMin;
        }
        else
        {
            // The inverse of P2_2Canvas for the usual case, where y grows upward from Bottom.
            return (cy - CurveRect.Bottom) / (-1.0 * _yScale) + YMin;
        }
    }


    public Point Data2Canvas(Point datapoint)
    {
        double x = P1_2Canvas(datapoint.X);
        double y = P2_2Canvas(datapoint.Y);
        return new Point(x, y);
    }

    public Point Data2Canvas(XXYPoint datapoint)
    { 
        double x = P1_2Canvas(datapoint.XX);
        double y = P2_2Canvas(datapoint.Y);
        return new Point(x, y);
    }

    public double P1_2Canvas(double p1)
    {
        // With XColumns in ascending order, this is the index of the last column not above p1. For
        // example, with [250, 500, 1000], p1 = 700 gives index 1. A value below the first column
        // gives -1, which lands one column left of the rectangle.
        int cnt = XColumns.Where(n => n <= p1).Count()-1;
        return ColumnWidth * cnt + CurveRect.Left;
    }

    /// <summary>
    /// P1-Canvas accepting a second "column"
    /// </summary>
    public double P1_2Canvas(XXPosition p1)
    {
        // Adds the sub-step X2 times XScale to the column's left edge.
        return P1_2Canvas(p1.X) + p1.X2 * _xScale;
    }

    public double P2_2Canvas(double y)
    {
        if (YInverse)
        {
          // Inverted: YMin sits at Top, and larger values go down.
          return (y - YMin) * _yScale + CurveRect.Top;
        }
        else
        {
            // For example, with Bottom 350, YMin -10 and a scale of 2, y = 40 maps to 50 × -2 +
            // 350 = 250.
            return (y-YMin)*-_yScale + CurveRect.Bottom;
        }
    }

    public double p1_2ColumnCenterCanvas(double p1)
    {
        // Gives the horizontal centre of the column that holds p1.
        return P1_2Canvas(p1) + ColumnWidth / 2.0;
    }

    private double xMin;
    public double XMin
    {
        get { return xMin; }
        set
        {
            if(xMin != value)
            {
                xMin = value;
            }
        }
    }

    private double xMax;
    public double XMax
    {
        get { return xMax; }
        set
        {
            if (xMax != value)
            {
                xMax = value;
            }
        }
    }
}
}
