/*
 * Keeps a borderless window square and draws it as a ring, with its content, a close button and a
 * resize handle laid out on the circle. Both window resizes and drags of the resize thumb end in
 * SetSizeProperties, which recomputes the size, the positions and the ring gradient from one
 * diameter. A drag first projects the mouse offset onto the down-right diagonal, so that the
 * handle only moves along the circle's 45° radius.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Cam.CircularWindow;

public partial class CircularWindow : MultiScreenSupportingWindow
{
    /// <summary>
    /// True only while DragDelta applies a size itself, so that SizeChanged does not run
    /// SetSizeProperties a second time for that size.
    /// </summary>
    private bool ignoreSizeChangeEvent = false;

    public CircularWindow()
    {
        InitializeComponent();
    }

    private void
        CircularWindow_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        if(ignoreSizeChangeEvent is false)
        {
            SetSizeProperties(e.NewSize.Width, e.NewSize.Height);
        }
    }

    private void CircularWindow_DragDelta(
        object sender, DragDeltaEventArgs e)
    {
        WindowState = WindowState.Normal;

        // Only delta.Y is used; both components equal (dx+dy)/2 of the mouse offset.
        Vector delta = CalculateDelta(e);

        double yChange = 0;

        yChange += delta.Y;

        double newWidth = myCanvas.Height + yChange;
        double newHeight = myCanvas.Height + yChange;

        if(newWidth >= 0 && newHeight >= 0)
        {
            // The ring's stroke is added back because SetSizeProperties subtracts it again from
            // the outer size.
            double outer = newWidth+sizeGripper.StrokeThickness;
            double outer2 = newHeight+sizeGripper.StrokeThickness;

            ignoreSizeChangeEvent = true; //Since we manually configure window size here.
            SetSizeProperties(outer, outer2);
            ignoreSizeChangeEvent = false;
        }
    }

    private void SetSizeProperties(double newWidth, double newHeight)
    {
        // Taking the smaller side and raising it to the larger minimum keeps the window square.
        // For example, 300×200 becomes 200×200, or 250×250 if MinWidth is 250.
        double dim = Math.Min(newWidth, newHeight);

        double wardenMini = Math.Max(MinWidth, MinHeight);

        double actualDim = Math.Max(dim, wardenMini);
        newHeight = actualDim;
        newWidth = actualDim;

        double dim1 = actualDim;

        this.Width = dim1;
        this.Height = dim1;

        double penWidth = sizeGripper.StrokeThickness;

        // Example: a size of 200 with a pen of 10 gives a 190 canvas and a radius of 95.
        double newMyWidth = newWidth - penWidth;
        double newMyHeight = newHeight - penWidth;

        double width = newMyWidth / 2;
        double height = newMyHeight / 2;            
        contentCanvas.Width = myCanvas.Width = newMyWidth;
        contentCanvas.Height = myCanvas.Height = newMyHeight;
        // r(1+1/√2) is the centre plus r·cos45°, so the thumb centres on the circle's lower-right
        // point. With r=95 that is about 162.2.
        Canvas.SetLeft(resizeThumb, width * (1 + 1 / Math.Sqrt(2)) - resizeThumb.Width / 2);
        Canvas.SetTop(resizeThumb, height * (1 + 1 / Math.Sqrt(2)) - resizeThumb.Height / 2);

        OuterGeometry.RadiusX = width;
        OuterGeometry.RadiusY = height;
        OuterGeometry.Center = new Point(width, height);
        Canvas.SetLeft(CloseButton, width * (1 + 1/ Math.Sqrt(2)) - CloseButton.Width / 2);
        // Using 1−1/√2 for the top places the close button at the upper-right point of the circle
        // instead.
        Canvas.SetTop(CloseButton, height * (1 - 1 / Math.Sqrt(2)) - CloseButton.Height / 2);
        
        Canvas.SetTop(myContent, penWidth / 2);
        Canvas.SetLeft(myContent, penWidth / 2);
        
        myContent.Width = 2 * width - penWidth;
        myContent.Height = 2 * height - penWidth;
        
        ControlGradients(outerRingBrush, width);
    }

    private void ControlGradients(RadialGradientBrush ringBrush, double radius)
    {
        ringBrush.GradientStops.Clear();
        foreach(var color in radialBrushBase)
        {
            // Each stop sits a fixed distance in from the ring's edge whatever the radius. For
            // example, 10 at radius 95 gives an offset of about 0.895.
            ringBrush.GradientStops.Add( new GradientStop(color.Item1, 1 - color.Item2 / radius) );
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private static List<Tuple<Color, double>> radialBrushBase = new List<Tuple<Color, double>>()
    {
        Tuple.Create(Colors.Gainsboro, 6.71875d),
        Tuple.Create(Color.FromArgb(255, 228, 228, 228), 1.875d),
        Tuple.Create(Color.FromArgb(255, 146, 146, 146), 9.21875d),
        Tuple.Create(Color.FromArgb(255, 251, 251, 251), 4.375d),
        Tuple.Create(Color.FromArgb(255, 95, 95, 95), 0d),
        Tuple.Create(Colors.Black, 10d)
    };
    
    private Vector CalculateDelta(DragDeltaEventArgs e)
    {
        // The reference point lies three quarters of the way across the thumb, measured from its
        // top-left corner.
        double YPosition = Canvas.GetLeft(resizeThumb) + ((3.0 * resizeThumb.Width) / 4);
        double XPosition = Canvas.GetTop(resizeThumb) + (3.0 * resizeThumb.Height) / 4;
        Point mousePosition = Mouse.GetPosition(myCanvas);
        // Rotating by 45°, keeping X and rotating back projects the offset onto the diagonal. For
        // example, (10,30) becomes (20,20).
        return RotateVector(new Vector(RotateVector(new Vector(mousePosition.X - YPosition,
            mousePosition.Y - XPosition), 45).X, 0), -45);
    }

    private static Vector RotateVector(Vector v, double angle)
    {
        double l = v.Length;
        if (l == 0) return v;
        // With screen coordinates, (1,1) gives −45 here, so a rotation of 45 maps it onto the
        // positive X axis.
        double a = Vector.AngleBetween(v, new Vector(1, 0));
        return new Vector
        {
            X = l * Math.Cos((a + angle) / 180 * Math.PI),
            Y = -l * Math.Sin((a + angle) / 180 * Math.PI),
        };
    }
    
    private void DragMove(object sender, MouseButtonEventArgs e)
    {
        if (Mouse.LeftButton == MouseButtonState.Pressed)
        {
            WindowState = WindowState.Normal;
            // This calls the window's parameterless DragMove, not this handler of the same name.
            DragMove();
        }
    }

    public UIElement CircularContent
    {
        // The cast throws if the content was set to something that is not a UIElement.
        get => (UIElement)myContent.Content;
        set => myContent.Content = value;
    }
}
