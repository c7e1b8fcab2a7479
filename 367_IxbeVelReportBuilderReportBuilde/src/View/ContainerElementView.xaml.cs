/*
 * Code-behind for a report container element. Its IsEditing dependency property moves keyboard
 * focus into the element when editing starts and moves it on when editing stops, but only for
 * top-level elements in design mode. Losing keyboard focus from the whole element ends the view
 * model's edit. ViewModel, IsSelected, IsChildElement and IsDropTarget are all read from the
 * DataContext at call time.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using IContainerElement = IxbeVel.ReportBuilder.ReportBuilder.ViewModel.IContainerElement;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    /// <summary>
    /// Interaction logic for ContainerElementView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ContainerElementView
    {
        /// <summary>
        /// Defaults to false. Every change goes through IsEditingChanged, which forwards the old
        /// and new values to the instance.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register(nameof(IsEditing), typeof(bool), typeof(ContainerElementView),
                new UIPropertyMetadata(false, IsEditingChanged));

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }

        private static void IsEditingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ContainerElementView elementView)
            {
                elementView.HandleEditingChanged((bool)e.OldValue, (bool)e.NewValue);
            }
        }

        private void HandleEditingChanged(bool oldValue, bool newValue)
        {
            // This check has to come first, because IsChildElement reads ViewModel.Content without
            // a null check.
            if (this.ViewModel == null)
            {
                return;
            }

            if (IsChildElement || !this.ViewModel.IsDesignMode)
            {
                // we need isEditing for nested elements
                return;
            }

            if (newValue && !oldValue)
            {
                // Focus is taken through the dispatcher at Send priority rather than called
                // directly inside the property-change callback.
                this.Dispatcher.BeginInvoke(new Action(GetFocusOnElementSelection), DispatcherPriority.Send);
            }
            else if (!newValue & oldValue)
            {
                // Only a true-to-false change reaches here. Equal old and new values do nothing.
                this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
        }

        private void GetFocusOnElementSelection()
        {
            this.Focus();
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }


        public bool IsSelected => (this.DataContext as ISelectableContainerElementViewModel)?.IsSelected == true;

        /// <summary>
        /// True only when Content is an IMultipageReportElement whose Parent is not null.
        /// </summary>
        public bool IsChildElement => this.ViewModel.Content is IMultipageReportElement {Parent: { }};

        /// <summary>
        /// Null-safe, unlike IsChildElement: a missing view model simply means the element is not a
        /// drop target.
        /// </summary>
        public bool IsDropTarget => this.ViewModel != null && this.ViewModel.Content is IFlowLayoutReportElement;

        public IContainerElementViewModel ViewModel => this.DataContext as IContainerElementViewModel;

        public ContainerElementView()
        {
            InitializeComponent();
        }

        private void containerElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // EndEdit runs only when keyboard focus leaves the element and all its descendants,
            // not when focus moves between children.
            if ((this.ViewModel != null) && !(bool)e.NewValue && (bool)e.OldValue)
            {
                this.ViewModel.EndEdit();
            }
        }
    }
}
