/*
 * Code-behind for the tone quick-select settings control, whose only member is a constructor that
 * loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using NorsaVel.WpfMvvm;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public partial class ToneQuickSelectSettingsControl
    {
        public ToneQuickSelectSettingsControl()
        {
            InitializeComponent();
        }
    }
}
