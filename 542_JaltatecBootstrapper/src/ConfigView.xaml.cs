/*
 * Code-behind for the configuration window, plus a key binding whose command can be data-bound.
 * ConfigView takes a ConfigViewModel as its DataContext, lets that model initialize through
 * Initialize, and asks it on closing whether to cancel. CommandBindableKeyBinding copies its
 * BindableCommand dependency property into the inherited Command property.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

namespace Jaltatec.Bootstrapper
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Reviewed. Suppression is OK here.")]
    public partial class ConfigView
    {
        public ConfigView()
        {
            PossiblyWaitForDebugger();

            InitializeComponent();
            Closing += OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // The result of ConfirmExit becomes Cancel directly, so true keeps the window open.
            // The DataContext must be a ConfigViewModel, otherwise this line throws.
            e.Cancel = (DataContext as Configuration.ConfigViewModel).ConfirmExit();
        }

        private void PossiblyWaitForDebugger()
        {
        }

        public ConfigView(Configuration.ConfigViewModel model)
            : this()
        {
            DataContext = model;
        }

        /// <summary>
        /// Returns the view itself so that creation and initialization can be chained; it does
        /// nothing when the DataContext is not a ConfigViewModel.
        /// </summary>
        public ConfigView Initialize()
        {
            (DataContext as Configuration.ConfigViewModel)?.Initialize();
            return this;
        }
    }

    /// <summary>
    /// Command is set from a property-changed callback, so a value applied through data binding, which
    /// bypasses the CLR setter, also reaches Command.
    /// </summary>
    public class CommandBindableKeyBinding : KeyBinding
    {
        public static readonly DependencyProperty BindableCommandProperty = DependencyProperty.Register(
            "BindableCommand",
            typeof(ICommand),
            typeof(CommandBindableKeyBinding),
            new PropertyMetadata(null, OnBindableCommandChanged));

        public ICommand BindableCommand
        {
            get { return (ICommand)GetValue(BindableCommandProperty); }
            // The setter assigns Command directly, and the change callback assigns the same value
            // again.
            set { SetValue(BindableCommandProperty, value); Command = value; }
        }

        private static void OnBindableCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CommandBindableKeyBinding)d).Command = (ICommand)e.NewValue;
        }
    }
}
