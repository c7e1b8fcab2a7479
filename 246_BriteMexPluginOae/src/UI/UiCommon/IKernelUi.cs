/*
 * Contract for a kernel's WPF interface that exposes its control panel, form view, menu and
 * toolbar and accepts the selected ear write-only. It takes key events by ref, so an
 * implementation may replace the caller's argument.
 */
using System;
using System.Windows.Controls;

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public interface IKernelUi : IDisposable
    {
        UserControl ControlPanel { get; }
        UserControl FormView { get; }
        Menu Menu { get; }
        ToolBar ToolBar { get; }

        Ear SelectedEar { set; }
        bool ControlPanelOpen { get; set; }
        void Stop();
        bool Active { get; set; }

        event EventHandler<EventArgs<EarStates>> KernelUpdateMeasurementEar;

        void KeyDown(ref ExtKeyEventArgs e);
        void KeyUp(ref ExtKeyEventArgs e);
    }
}
