/*
 * Code-behind for a tone quick-select control; its constructor only loads the XAML-defined content
 * through InitializeComponent, and it declares nothing else.
 */
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.GuiTools;
using NorsaVel.WpfMvvm;

using System.Windows;
using System.Windows.Controls;


namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public partial class ToneQuickSelectControl
    {
        public ToneQuickSelectControl()
        { InitializeComponent(); }
    }
}
