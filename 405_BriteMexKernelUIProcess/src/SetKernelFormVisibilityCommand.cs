using System;
using System.Runtime.InteropServices;

namespace BriteMex.Kernel.UI.Process
{
  internal class SetKernelFormVisibilityCommand : CommandBase
  {
    private readonly bool _visible;

    internal SetKernelFormVisibilityCommand(bool visible)
    {
      _visible = visible;
    }

    public override void Invoke()
    {
      KernelForm.FocusTabControl();

      // user32 is Windows only: elsewhere (Mono) the enclosing window is the form that the managed
      // parent chain ends in.
      if (Environment.OSVersion.Platform != PlatformID.Win32NT)
      {
        KernelForm.Visible = _visible;
        KernelForm.FindForm().Visible = _visible;
        KernelForm.ViewState = _visible ? UI.Forms.ViewState.Ready : UI.Forms.ViewState.Hidden;
        return;
      }

      // Shows or hides the enclosing MDI child or app window, not just the form, so the whole host
      // frame appears or disappears.
      var handle = GetParentMdiChild(KernelForm.Handle);
      // On show the host window is shown before the form becomes visible and is then raised; on
      // hide the form is hidden first, the reverse order.
      if (_visible)
      {
        NativeMethods.ShowWindow(handle, NativeMethods.SW_SHOW);
        KernelForm.Visible = true;
        NativeMethods.BringWindowToTop(handle);
      }
      else
      {
        KernelForm.Visible = false;
        NativeMethods.ShowWindow(handle, NativeMethods.SW_HIDE);
      }

      KernelForm.ViewState = _visible ? UI.Forms.ViewState.Ready : UI.Forms.ViewState.Hidden;
    }

    /// <summary>
    /// Walks up the parent chain (owners are not included) to the first window styled as an MDI
    /// child or app window. If none is found the loop ends at the top and IntPtr.Zero is returned,
    /// so ShowWindow then gets a null handle.
    /// </summary>
    private static IntPtr GetParentMdiChild(IntPtr handle)
    {
      while ((handle = NativeMethods.GetAncestor(handle, NativeMethods.GA_PARENT)) != IntPtr.Zero)
      {
        int exstyle = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_EXSTYLE);
        if ((exstyle & (NativeMethods.WS_EX_APPWINDOW | NativeMethods.WS_EX_MDICHILD)) != 0)
          break;
      }
      return handle;
    }

    private sealed class NativeMethods
    {
      internal const int WS_EX_MDICHILD = 0x40;
      internal const int WS_EX_APPWINDOW = 0x00040000;
      internal const int GWL_EXSTYLE = -20;
      internal const int GA_ROOT = 2;
      internal const int GA_PARENT = 1;

      internal const int SW_HIDE = 0;
      internal const int SW_SHOW = 5;

      private NativeMethods()
      {}

      /// <summary>
      /// On 32-bit processes only GetWindowLong is exported, so the pointer-sized variant is used
      /// only for 64-bit; the extended style fits in 32 bits, so truncating with ToInt32 keeps the
      /// flags.
      /// </summary>
      internal static int GetWindowLong(IntPtr hWnd, int nIndex)
      {
        if (IntPtr.Size == 4)
          return GetWindowLong32(hWnd, nIndex);
        return GetWindowLong64(hWnd, nIndex).ToInt32();
      }

      [DllImport("user32", EntryPoint = "GetWindowLong")]
      private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

      [DllImport("user32", EntryPoint = "GetWindowLongPtr")]
      private static extern IntPtr GetWindowLong64(IntPtr hWnd, int nIndex);

      /* Parameters
       * hwnd
       * [in] Handle to the window whose parent is being calculated.
       * 
       * gaFlags
       * [in] Specifies the parent to be retrieved. This parameter can be one of the following values.
       * GA_PARENT
       * Retrieves the parent window. 
       * This does not include the owner, as it does with the GetParent function. 
       * GA_ROOT
       * Retrieves the root window by walking the chain of parent windows. 
       * GA_ROOTOWNER
       * Retrieves the owned root window by walking the chain of parent and owner windows returned by GetParent. 
       * 
       * 
       * Return Values
       * The return value is the handle to the ancestor window.
       * If the function fails, the return value is NULL.
       * 
      */
      [DllImport("user32", EntryPoint = "GetAncestor")]
      internal static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

      /* Parameters
       * hWnd
       * [in] Handle to the window.
       * 
       * nCmdShow
       * [in] Specifies how the window is to be shown. This parameter must be one of the following values.
       * SW_HIDE							0
       * Hides the window and activates another window. 
       * SW_MINIMIZE					6
       * Minimizes the specified window and activates the next top-level window in the Z order. 
       * SW_RESTORE						9
       * Activates and displays the window. If the window is minimized or maximized, the system restores it to its original size and position. 
       * SW_SHOW							5
       * Activates the window and displays it in its current size and position. 
       * 
       * 
       * Return Values
       * If the window was previously visible, the return value is nonzero.
       * If the window was previously hidden, the return value is zero.
      */
      [DllImport("user32", EntryPoint = "ShowWindow")]
      internal static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

      /*
       * Parameters
       * hWnd
       * [in] Handle to the window that will receive the keyboard input. 
       * If this parameter is NULL, keystrokes are ignored.
       * 
       * 
       * Return Values
       * If the function succeeds, the return value is the handle to the 
       * window that previously had the keyboard focus. 
       * If the hWnd parameter is invalid or the window is not attached to 
       * the calling thread's message queue, the return value is NULL. 
      */
      [DllImport("user32", EntryPoint = "SetFocus")]
      internal static extern IntPtr SetFocus(IntPtr hWnd);

      [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "BringWindowToTop")]
      internal static extern bool BringWindowToTop(IntPtr hWnd);
    }
  }
}
