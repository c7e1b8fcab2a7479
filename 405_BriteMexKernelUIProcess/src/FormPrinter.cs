/*
 * Renders a container control and its visible children onto a Graphics surface, scaled and
 * centered between a header band and a footer band. Draw splits the clip rectangle into header,
 * body and footer, and GetPrintRectangle fits the control's proportions into the body. DrawControl
 * walks the control tree, letting IPrintable controls draw themselves and capturing the rest as
 * bitmaps through a Win32 print message. The header carries the title, session date, user initials
 * and client, and the footer carries an embedded logo.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Process
{
  /// <summary>
  /// Summary description for FormPrinter.
  /// </summary>
  internal sealed class FormPrinter
  {
    /// <summary>
    /// The private constructor means the class is used only through its static members.
    /// </summary>
    private FormPrinter()
    {}

    internal static void Draw (PaintEventArgs pe, Control containerControl, string header, Actors actors, DateTime sessionDate)
    {
      // Create a area for header and footer
      int headerHeight = 2 * (int)(pe.Graphics.MeasureString("jyÅ", Control.DefaultFont).Height);
      // The header is two text lines of the default font and the footer is one. A 13-pixel line
      // gives a 26-pixel header and a 13-pixel footer, so the body starts 26 pixels lower and is
      // 39 pixels shorter than the clip.
      int footerHeight = headerHeight / 2;
      Rectangle cleanClipRectangle = new Rectangle(pe.ClipRectangle.X, pe.ClipRectangle.Y+headerHeight, pe.ClipRectangle.Width, pe.ClipRectangle.Height - headerHeight - footerHeight);

      // The body is narrowed to a centered rectangle with the control's shape; scale then maps
      // control pixels to body pixels on each axis.
      cleanClipRectangle = GetPrintRectangle(new PaintEventArgs(pe.Graphics, cleanClipRectangle), containerControl.Bounds);
      PointF scale = new PointF((float)cleanClipRectangle.Width/containerControl.Width,
                                (float)cleanClipRectangle.Height/containerControl.Height);
      DrawControl(containerControl, new PaintEventArgs(pe.Graphics, cleanClipRectangle), scale);

      // The header takes the top band of the full clip rectangle and the footer takes the bottom
      // band.
      DrawHeader(new PaintEventArgs(pe.Graphics, new Rectangle(pe.ClipRectangle.Location, new Size(pe.ClipRectangle.Width,headerHeight))), header, sessionDate, actors);
      DrawFooter(new PaintEventArgs(pe.Graphics, new Rectangle(pe.ClipRectangle.Left, pe.ClipRectangle.Bottom-footerHeight, pe.ClipRectangle.Width, footerHeight)));

    }

    private static Rectangle GetPrintRectangle(PaintEventArgs pe, Rectangle controlBounds)
    {
      Graphics g = pe.Graphics;
      Rectangle cleanClipRectangle = pe.ClipRectangle;
      // Worked example: a 400-pixel control in an 800-pixel body gives a zoomRatio of 2. At 96 DPI
      // the first width is 76800, which the first check shrinks to the body width, scaling the
      // height by the same factor.
      float zoomRatio = (float)cleanClipRectangle.Width / (float)controlBounds.Width;

      // Lets see if we can print it with 100%
      Size size = new Size((int)(controlBounds.Width * g.DpiX * zoomRatio),
                           (int)(controlBounds.Height * g.DpiY * zoomRatio));
      if ((size.Width) > cleanClipRectangle.Width)
      {
        // Not enough room to fit the image printed at 100%. Scale down to fit.
        float scale = (float)cleanClipRectangle.Width / (float)size.Width;
        size.Width = (int)(size.Width * scale);
        size.Height = (int)(size.Height * scale);
      }

      // A second pass shrinks the size again if the height still overflows, so the result fits
      // both ways with its aspect ratio kept.
      if ((size.Height) > cleanClipRectangle.Height)
      {
        // Not enough room to fit the image printed at 100%. Scale down to fit.
        float scale = (float)cleanClipRectangle.Height / (float)size.Height;
        size.Width = (int)(size.Width * scale);
        size.Height = (int)(size.Height * scale);
      }

      // Centers the fitted size in the body, then offsets it by the body's origin.
      Point position = new Point((cleanClipRectangle.Width-size.Width)/2,(cleanClipRectangle.Height-size.Height)/2);
      position.Offset(cleanClipRectangle.X, cleanClipRectangle.Y);

      return new Rectangle(position, size);
    }

    private static void DrawControl(Control ctrl, PaintEventArgs pe, PointF scale)
    {
      #region Ignore invisible controls
      if (false == ctrl.Visible)
        return;

      #endregion Ignore invisible controls

      #region Calculate new bounds
      // Position is scaled and offset by the parent's drawn rectangle; children are placed
      // relative to their parent, so offsets add up down the tree.
      Rectangle rect = new Rectangle((int)(ctrl.Location.X * scale.X) + pe.ClipRectangle.X,
                                     (int)(ctrl.Location.Y * scale.Y) + pe.ClipRectangle.Y,
                                     (int)(ctrl.Width * scale.X), (int)(ctrl.Height * scale.Y));

      // Negative coordinates and sizes are clamped to zero.
      if (rect.X < 0)
        rect.X = 0;
      if (rect.Y < 0)
        rect.Y = 0;
      if (rect.Width < 0)
        rect.Width = 0;
      if (rect.Height < 0)
        rect.Height = 0;

      // Rectangle.IsEmpty is true only when position and size are all zero.
      if( rect.IsEmpty )
        return;

      #endregion Calculate new bounds

      #region Draw self
      IPrintable printable = ctrl as IPrintable;
      // IPrintable controls draw themselves into the target rectangle; any other control is
      // captured as a bitmap and stretched into it.
      if( printable != null && ctrl.Visible )
      {
        printable.Draw(new PaintEventArgs(pe.Graphics, rect));
      }
      else
      {
        // The captured bitmap is disposed right after it is drawn.
        using (Image image = CaptureWindow(ctrl))
          pe.Graphics.DrawImage(image, rect);
      }

      #endregion Draw self

      #region Draw children
      if (ctrl.HasChildren)
      {
        PaintEventArgs newPe = new PaintEventArgs(pe.Graphics, rect);
        // Loop through attached controls.
        for (int index = 0; index < ctrl.Controls.Count; index++)
        {
          // Children are visited from the last index to the first. In WinForms, index 0 is the
          // front of the z-order, so front-most controls are painted last and stay on top.
          Control subCtrl = ctrl.Controls[ctrl.Controls.Count - (index+1)];
          // Children with no width or no height are skipped.
          if (subCtrl.Width > 0 && subCtrl.Height > 0)
          {
            DrawControl(subCtrl, newPe, scale);
          }
        }
      }
      #endregion Draw children
    }

    /// <summary>
    /// Renders the control into a new bitmap of its bounds' size by sending it a Win32 message with
    /// a device context for that bitmap; the caller owns and must dispose the result.
    /// </summary>
    private static Bitmap CaptureWindow(Control control)
    {
      //get bitmap image of the window itself
      Bitmap b = new Bitmap(control.Bounds.Width, control.Bounds.Height);
      Graphics g = Graphics.FromImage(b);

      IntPtr dc = g.GetHdc();

      // A GroupBox with system flat style gets WM_PAINT with the device context instead of
      // WM_PRINT. The flags are distinct bits, so adding them equals combining them.
      if (control is GroupBox && ((GroupBox)control).FlatStyle == FlatStyle.System)
        NativeMethods.SendMessage(control.Handle,
          NativeMethods.WM_PAINT, dc,
          NativeMethods.PRF_CHECKVISIBLE +
          NativeMethods.PRF_NONCLIENT +
          NativeMethods.PRF_CLIENT +
          NativeMethods.PRF_ERASEBKGND );
      else
        NativeMethods.SendMessage(control.Handle,
                                  NativeMethods.WM_PRINT, dc,
                                  NativeMethods.PRF_CHECKVISIBLE +
                                  NativeMethods.PRF_NONCLIENT +
                                  NativeMethods.PRF_CLIENT +
                                  NativeMethods.PRF_ERASEBKGND );



      // The device context is released before the Graphics is disposed, and both happen before the
      // bitmap is returned.
      g.ReleaseHdc(dc);
      g.Dispose();

      return b;
    }

    /// <summary>
    /// Draws the title top-left, the session date top-right, the user initials bottom-right and the
    /// client bottom-left. One StringFormat is reused and its alignments change between calls, so
    /// the call order matters.
    /// </summary>
    private static void DrawHeader(PaintEventArgs pe, string header, DateTime sessionDate, Actors actors)
    {
      Graphics g = pe.Graphics;
      StringFormat stringFormat = new StringFormat();

      g.DrawString(header, Control.DefaultFont, Brushes.Black, pe.ClipRectangle.Location, stringFormat);

      stringFormat.Alignment = StringAlignment.Far;
      g.DrawString(sessionDate.ToShortDateString(), Control.DefaultFont, Brushes.Black, pe.ClipRectangle, stringFormat);

      stringFormat.LineAlignment = StringAlignment.Far;
      g.DrawString(actors.UserInitials, Control.DefaultFont, Brushes.Black, pe.ClipRectangle, stringFormat);

      stringFormat.Alignment = StringAlignment.Near;
      g.DrawString(actors.Client.ToString(), Control.DefaultFont, Brushes.Black, pe.ClipRectangle, stringFormat);

      // A two-pixel gray rule along the header's bottom edge separates it from the body.
      g.DrawLine(new Pen(Brushes.Gray, 2), pe.ClipRectangle.Left, pe.ClipRectangle.Bottom, pe.ClipRectangle.Right, pe.ClipRectangle.Bottom);
    }

    private static void DrawFooter(PaintEventArgs pe)
    {
      // The logo is an embedded resource looked up relative to this type.
      Image image = new Bitmap(typeof(FormPrinter), "res.jaltatec_logo_cmyk_ALT.png");
      // The logo is scaled to the footer height with its aspect ratio kept and placed flush right;
      // a 100x50 logo in a 13-pixel footer becomes 26 pixels wide.
      var scale = (float) pe.ClipRectangle.Height/image.Height;

      var rect = new Rectangle(pe.ClipRectangle.Right - (int) (image.Width*scale), pe.ClipRectangle.Top, (int) (image.Width*scale), pe.ClipRectangle.Height);
      pe.Graphics.DrawImage(image, rect);
    }

    private sealed class NativeMethods
    {
      /// <summary>
      /// Win32 message ids and WM_PRINT flags used by CaptureWindow.
      /// </summary>
      internal const int WM_PAINT = 0x000F;
      internal const int WM_PRINT = 0x0317;

      internal const int PRF_CHECKVISIBLE = 0x1;
      internal const int PRF_NONCLIENT = 0x2;
      internal const int PRF_CLIENT = 0x4;
      internal const int PRF_ERASEBKGND = 0x8;

      private NativeMethods()
      {}

      // Message to capture client Window
      [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
      internal static extern uint SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, int lParam);
    }
  }
}
