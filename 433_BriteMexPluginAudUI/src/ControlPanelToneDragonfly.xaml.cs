using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for ControlPanelToneDragonfly.xaml
    /// </summary>
    public partial class ControlPanelToneDragonfly
    {
        private readonly ControlPanelDragonflyVm _viewModel;
        private readonly ZalrivioDimmer _dimmer;
        private readonly ContextMenuManager _cmManager;

        public ControlPanelToneDragonfly()
        {
            InitializeComponent();
            DataContext = _viewModel = new ControlPanelDragonflyVm(this, isDragonfly: true);
            _viewModel.PropertyChanged += HandlePropertyChanged;
            _dimmer = new ZalrivioDimmer();
            _cmManager = new ContextMenuManager();
        }

        /// <summary>Update visible connection state.</summary>
        protected override void UpdateConnectionState(ConnectionState newConnectionState)
        {
            _viewModel.TheConnectionState = newConnectionState;
        }

        public void SetConfiguration(IConfiguration config)
        {
            _viewModel.SetConfiguration(config);
        }

        public override string DeviceName => "Jaltatec Cyrotia A450";

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            _viewModel.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateControl(IConfiguration config)
        {
            _viewModel.UpdateControlFromConfig();
        }

        public override void HandleNotification(NotificationId id)
        {
            _viewModel.UpdateControlFromNotification(id);
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs ea)
        {
            // The transducer panel is not bound to the view model, so its checked state is pushed
            // here on each change.
            if (ea.PropertyName == nameof(_viewModel.StimulusTransducer))
            {
                StimulusTransducerPanel.UpdateIsChecked(_viewModel.StimulusTransducer);
            }
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The same handlers are attached to several elements, and the event bubbles, so only
            // events this panel should handle go further.
            if (!ContextMenuManager.ShouldWeHandleContextMenuEvent(sender, e, this))
            {
                return;
            }

            var owner = ContextMenuManager.GetElementWithContextMenu(sender, e);
            var verticalTarget = ContextMenuManager.GetVerticalTarget(owner, this);
            OnContextMenuOpening(owner, verticalTarget);
        }

        private void OnContextMenuOpening(FrameworkElement owner, FrameworkElement verticalTarget)
        {
            if (owner == null)
            {
                return;
            }

            // The menu's Tag names the item shown, and the view model uses it to set which entries
            // can be selected before the menu is placed and the rest is dimmed.
            var displayItem = owner.ContextMenu.Tag as string;
            _viewModel.UpdateSelectability(displayItem);
            _cmManager.PlaceContextMenu(owner, owner: this, verticalTarget: verticalTarget);
            _dimmer.DimZalriVio(owner: this, this.FormsControlPanel, contextMenuName: owner.ContextMenu.Name);
        }

        private void OnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (!ContextMenuManager.ShouldWeHandleContextMenuEvent(sender, e, this))
            {
                return;
            }

            var owner = ContextMenuManager.GetElementWithContextMenu(sender, e);
            // When no owner is found, the undim is called with no menu name and the flag set, so
            // dimming is still lifted.
            if (owner == null)
            {
                _dimmer.UndimZalriVio(null, true);
                return;
            }
            
            _dimmer.UndimZalriVio(owner.ContextMenu.Name, false);
        }

        private void OnHyperlinkMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var textBlock = sender as FrameworkElement;
            var owner = ContextMenuManager.GetElementWithContextMenu(sender, textBlock);
            if (owner == null)
            {
                return;
            }

            // A left click on the hyperlink text is marked handled and sent on as a right click,
            // so the owner's context menu opens just as it would from a right click.
            e.Handled = true;
            ContextMenuManager.SendRightClickEvent(owner);
        }
    }
}
