using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.ComponentTools
{
  partial class LegendPanelBase
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components is only disposed when disposing is true, not from a finalizer.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // Always runs, so the control and its children are released even when components is null.
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
