/*
 * Puts an enhanced metafile and a bitmap on the Windows clipboard together. The caller's GDI
 * handles are copied first, and only the copies go to the clipboard, which owns whatever it
 * accepts. The handles taken from the managed objects are freed in every case by the outer
 * finally.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BriteMex.Kernel.UI.Process {
  internal sealed class ClipboardMetafileHelper {
    private ClipboardMetafileHelper() {
    }

    /// <summary>
    /// handle is the window that becomes clipboard owner through EmptyClipboard. Either image may
    /// yield a zero handle; that format is then skipped. If OpenClipboard fails, the method returns
    /// without an error.
    /// </summary>
    public static void PutImagesOnClipboard(IntPtr handle, Metafile metafile, Bitmap bitmap) {
      IntPtr metaHandle = metafile.GetHenhmetafile();
      IntPtr bitmapHandle = bitmap.GetHbitmap();
      try {
        IntPtr enhMetaFileBits = IntPtr.Zero;
        if (metaHandle != IntPtr.Zero)  {
          // Passing a null file name to CopyEnhMetaFile makes a memory-based copy, so the original
          // handle can still be deleted in the finally below.
          enhMetaFileBits = NativeMethods.CopyEnhMetaFile(metaHandle, new IntPtr(0));
        }
        IntPtr image = IntPtr.Zero;
        if (bitmapHandle != IntPtr.Zero) {
          image = NativeMethods.CopyImage(bitmapHandle, 0, bitmap.Width, bitmap.Height, 0); // 0 = IMAGE_BITMAP
        }

        if (NativeMethods.OpenClipboard(handle)) {
          try {
            if (NativeMethods.EmptyClipboard()) {
              // 14 = CF_ENHMETAFILE
              IntPtr metaResult = IntPtr.Zero;
              if (enhMetaFileBits != IntPtr.Zero) {
                metaResult = NativeMethods.SetClipboardData(14, enhMetaFileBits);
              }

              // 2 = CF_BITMAP
              IntPtr bitmapResult = IntPtr.Zero;
              if (image != IntPtr.Zero) {
                bitmapResult = NativeMethods.SetClipboardData(2, image);
              }
              // SetClipboardData returns the handle it accepted or zero on failure. For a format
              // that was skipped, both sides stay zero, so no exception is raised for it.
              if (metaResult != enhMetaFileBits) {
                throw new ArgumentException(ResourceStrings.ClipboardError, "metafile");
              }
              if (bitmapResult != image) {
                throw new ArgumentException(ResourceStrings.ClipboardError, "bitmap");
              }
            }
          } finally {
            // Runs even when a check above throws, so the clipboard is never left open by this
            // method.
            NativeMethods.CloseClipboard();
          }
        }
      } finally {
        NativeMethods.DeleteEnhMetaFile(metaHandle);
        NativeMethods.DeleteObject(bitmapHandle);
      }
    }

    private sealed class NativeMethods {
      [DllImport("user32.dll")]
      internal static extern bool OpenClipboard(IntPtr hWndNewOwner);

      [DllImport("user32.dll")]
      internal static extern bool EmptyClipboard();

      [DllImport("user32.dll")]
      internal static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

      [DllImport("user32.dll")]
      internal static extern bool CloseClipboard();

      [DllImport("user32.dll")]
      internal static extern int CountClipboardFormats();

      [DllImport("user32.dll")]
      internal static extern IntPtr CopyImage(IntPtr hImage, uint uType, int cxDesired, int cyDesired, uint fuFlags);

      [DllImport("gdi32.dll")]
      internal static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);

      [DllImport("gdi32.dll")]
      internal static extern bool DeleteEnhMetaFile(IntPtr hemf);

      [DllImport("gdi32.dll")]
      public static extern bool DeleteObject(IntPtr hObject);

      private NativeMethods() {
      }
    }
  }
}
