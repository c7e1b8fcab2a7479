using System;
using System.Windows;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The control panel as its view models see it: they raise the panel's commands and its
    /// connect and cancel clicks through it (ControlPanelWpf implements it).
    /// </summary>
    public interface IEventRaiser
    {
        void ConnectButtonClick(object sender, RoutedEventArgs e);

        void CancelButtonClick(object sender, RoutedEventArgs e);

        void OnCommand(CPCommandID commandId, object argument, Channel channel);

        void OnUICommand(EventArgs e);
    }
}
