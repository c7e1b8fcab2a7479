/*
 * Draws a COM-visible control onto a paint event's device context by passing its IUnknown pointer,
 * the raw HDC and the clip rectangle to a native print routine, then returning both handles.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance.UI.Print
{
    public class Support 
    {
        
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		public static unsafe bool DrawControl (Object control, System.Windows.Forms.PaintEventArgs pe) 
        {   	
			Graphics g = pe.Graphics;
			// GetIUnknownForObject adds a COM reference, which Marshal.Release below balances.
			IntPtr unkControl = Marshal.GetIUnknownForObject(control);
			// While the HDC is held, the Graphics object must not be used; ReleaseHdc ends that
			// hold.
			IntPtr hdc = g.GetHdc();
			bool ret;

            ret = TemplatePrinter.DoPrintActiveXControl(unkControl.ToPointer(), 
                hdc.ToPointer(), 
                pe.ClipRectangle.X, 
                pe.ClipRectangle.Y, 
                pe.ClipRectangle.Width, 
                pe.ClipRectangle.Height);

			if (hdc != IntPtr.Zero)
				g.ReleaseHdc(hdc);
			Marshal.Release(unkControl);

			return ret;
		}

   
    }
}
