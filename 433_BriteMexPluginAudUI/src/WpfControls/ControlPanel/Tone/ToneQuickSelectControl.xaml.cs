using BriteMex.Control;
using BriteMex.GuiTools.Plc;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Logic.ConfigData;
using BriteMex.Plugin.Aud.Logic.ConfigDataSupport;
using BriteMex.Plugin.Aud.Logic.HardwareInterface;
using BriteMex.Plugin.Aud.Proc;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.Utility;
using BriteMex.GuiTools;
using BriteMex.GuiTools.WpfControls.PsyClickManagement;
using BriteMex.Plugin.Aud.Logic.Resource;
using BriteMex.Patient;
using NorsaVel.WpfMvvm;

using System.Windows;
using System.Windows.Controls;
using BriteMex.Data.Base;
using BriteMex.Plugin.Aud.Logic.Services;


namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public partial class ToneQuickSelectControl
    {
        /// <summary>
        /// Hosts the measurement-type picker; selection and commands are handled by the picker, so
        /// this view only builds its XAML.
        /// </summary>
        public ToneQuickSelectControl()
        { InitializeComponent(); }
    }
}
