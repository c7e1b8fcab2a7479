/*
 * Top-level window that hosts a kernel main control and takes its menus, mouse wheel and key
 * handling, and close decisions from that control. The kernel's Activate and Deactivate events
 * swap in a fresh clone of the form's own File menu, merged with the kernel's active or inactive
 * menu. Closing is always cancelled locally. When the kernel agrees to exit, the form hides itself
 * and posts WM_CLOSE to the nearest ancestor window of the kernel control that is marked as an app
 * window or MDI child.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Process
{
  /// <summary>
  /// Summary description for MainForm.
  /// </summary>
  public class NOAH3MainForm : MeasureForm
  {
    private readonly KernelMainBase kernelMain;
    /// <summary>
    /// Set once OnClosing has handed the close to the ancestor window, so HandleDestroyed does not
    /// call Close again.
    /// </summary>
    private bool isClosed;
    /// <summary>
    /// Guards the one-time startup positioning in ScaleControl.
    /// </summary>
    private bool _initialized;
    private StartupPosition _startupPosition;

    private IContainer components;
    private MainMenu mnuMain;
    private MenuItem mnuFile;
    private MenuItem menuItem1;
    private MenuItem mnuFileExit;

    public NOAH3MainForm(KernelMainBase kernelMain, out StartupPosition startupPosition)
    {
      this.kernelMain = kernelMain;
      _startupPosition = new StartupPosition(this, true);
      // The same startup position helper is handed back through the out parameter, so the caller
      // and the form share one instance.
      startupPosition = _startupPosition;

      // Required for Windows Form Designer support
      Icon = new Icon(GetType(), "res.gn_program_icon.ico");

      InitializeComponent();

      Dock = DockStyle.None;
      TopLevel = true;
      Text += InstalledInfo.EvaluationString;

      // These are subscribed after InitializeComponent, so mnuMain exists when the menu handlers
      // clone it.
      kernelMain.Activate += kernelMain_Activate;
      kernelMain.Deactivate += kernelMain_Deactivate;
      kernelMain.HandleDestroyed += kernelMain_HandleDestroyed;
    }

    /// <summary>
    /// This method is invoked when the control is scaled.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);

      if (!_initialized)
      {
        // Force the startup form to the position we want. Doing this after resizing since
        // this may modify Width, Height, Top, Left.
        _initialized = true;
        _startupPosition.SetStartupPosition();
      }
    }

    internal void MinimizePlaceholderWindow()
    {
      // Tell placeholder form to minimize. This will minimize the whole Kernel suite.
      NativeMethods.ShowWindow(GetParentMdiChild(kernelMain.Handle), NativeMethods.ShowWindowCommands.Minimize);
    }

    protected override void WndProc(ref Message msg)
    {
      if (NativeMethods.WM_MOUSEWHEEL == msg.Msg)
      {
        // LParam packs the cursor position, with x in the low 16 bits and y in the bits above; the
        // arithmetic shift keeps y's sign. A true result from the kernel's wheel handler consumes
        // the message.
        int xPos = unchecked ((int) (long) msg.LParam & 0xffff);
        int yPos = unchecked ((int) (long) msg.LParam >> 16);
        int fwKeys = unchecked ((int) (long) msg.WParam / 0xffff);

        if (kernelMain.NoahWheelHandler(xPos, yPos, fwKeys))
          return;
      }

      // In some cases we use PreProcessMessage instead.
      base.WndProc(ref msg);
    }

    public override bool PreProcessMessage(ref Message msg)
    {
      if (NativeMethods.WM_MOUSEWHEEL == msg.Msg)
      {
        // Same decoding as in WndProc, so a wheel message gets the same handling whichever path
        // sees it.
        int xPos = unchecked ((int) (long) msg.LParam & 0xffff);
        int yPos = unchecked ((int) (long) msg.LParam >> 16);
        int fwKeys = unchecked ((int) (long) msg.WParam / 0xffff);

        bool handled = kernelMain.NoahWheelHandler(xPos, yPos, fwKeys);
        if (handled)
          return handled;
      }
      else if (NativeMethods.WM_KEYDOWN == msg.Msg ||
               NativeMethods.WM_KEYUP == msg.Msg ||
               NativeMethods.WM_SYSKEYDOWN == msg.Msg ||
               NativeMethods.WM_SYSKEYUP == msg.Msg)
      {
        // Key and system key messages are offered to the kernel first; true marks them handled, so
        // the form does not process them.
        if (kernelMain.PreTranslateMessage(msg.HWnd, msg.Msg, unchecked ((int) (long) msg.WParam), unchecked ((int) (long) msg.LParam)))
          return true;
      }

      return base.PreProcessMessage(ref msg);
    }

    private void kernelMain_HandleDestroyed(object sender, EventArgs e)
    {
      // Close runs OnClosing again, which still asks the kernel whether it can exit.
      if (!isClosed)
        Close();
    }

    private void kernelMain_Activate(object sender, EventArgs e)
    {
      MainMenu oldMenu = Menu;
      // A clone is merged so the designer's mnuMain stays intact as the template for every later
      // swap.
      MainMenu newMenu = mnuMain.CloneMenu();
      newMenu.MergeMenu(kernelMain.KernelMenu);

      // Make sure the help menu is in the correct position.
      if (newMenu.MenuItems.Count > 0)
        FormsUtil.PossiblyPrune(newMenu.MenuItems[0].MenuItems);

      Menu = newMenu;

      // The replaced menu is disposed unless it is mnuMain itself, which is still needed for
      // cloning.
      if (oldMenu != null && oldMenu != mnuMain)
        oldMenu.Dispose();
    }

    private void kernelMain_Deactivate(object sender, EventArgs e)
    {
      MainMenu oldMenu = Menu;
      MainMenu newMenu = mnuMain.CloneMenu();
      newMenu.MergeMenu(kernelMain.KernelMenuDeactive);
      Menu = newMenu;

      if (oldMenu != null && oldMenu != mnuMain)
        oldMenu.Dispose();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // The form never closes itself: it either stays open or hides while the ancestor window is
      // asked to close through PostMessage, which returns without waiting.
      e.Cancel = true;
      if (kernelMain.CanExit())
      {
        Visible = false;
        IntPtr parentMdiChild = GetParentMdiChild(kernelMain.Handle);
        NativeMethods.PostMessage(new HandleRef(this, parentMdiChild), NativeMethods.WM_CLOSE, IntPtr.Zero,
          IntPtr.Zero);
        isClosed = true;
      }
    }

    private static IntPtr GetParentMdiChild(IntPtr handle)
    {
      // Walks up through parent windows, not owners, until one has the app-window or MDI-child
      // extended style; if none has it, the walk passes the top and returns IntPtr.Zero.
      while ((handle = NativeMethods.GetAncestor(handle, NativeMethods.GA_PARENT)) != IntPtr.Zero)
      {
        int exstyle = NativeMethods.GetWindowLong(handle, NativeMethods.GWL_EXSTYLE);
        if ((exstyle & (NativeMethods.WS_EX_APPWINDOW | NativeMethods.WS_EX_MDICHILD)) != 0)
          break;
      }
      return handle;
    }

    private void mnuFileExit_Click(object sender, EventArgs e)
    {
      Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      mnuMain = new System.Windows.Forms.MainMenu(components);
      mnuFile = new System.Windows.Forms.MenuItem();
      menuItem1 = new System.Windows.Forms.MenuItem();
      mnuFileExit = new System.Windows.Forms.MenuItem();
      SuspendLayout();
      //
      // mnuMain
      //
      mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
        {
          mnuFile,
        });
      //
      // mnuFile
      //
      mnuFile.Index = 0;
      mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[]
        {
          menuItem1,
          mnuFileExit
        });
      mnuFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
      mnuFile.Text = "&File";
      //
      // menuItem1
      //
      menuItem1.Index = 0;
      menuItem1.MergeOrder = 9998;
      menuItem1.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
      menuItem1.Text = "-";
      //
      // mnuFileExit
      //
      mnuFileExit.Index = 1;
      mnuFileExit.MergeOrder = 9999;
      mnuFileExit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
      mnuFileExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
      mnuFileExit.Text = "E&xit";
      mnuFileExit.Click += new System.EventHandler(mnuFileExit_Click);
      //
      // NOAH3MainForm
      //
      AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(292, 266);
      Menu = mnuMain;
      Name = "NOAH3MainForm";
      Text = "ZalriVio";
      ResumeLayout(false);
    }
    #endregion
  }
}
