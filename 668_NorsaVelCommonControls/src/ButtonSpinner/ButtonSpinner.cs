using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace NorsaVel.CommonControls.ButtonSpinner
{
    /// <summary>
    /// The direction of one spin step.
    /// </summary>
    public enum SpinDirection
    {
        Increase,
        Decrease
    }

    /// <summary>
    /// One spin step: the parameter of the spinner's Command.
    /// </summary>
    public class SpinEventArgs : EventArgs
    {
        public SpinEventArgs(SpinDirection direction)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; private set; }
    }

    /// <summary>
    /// An up and a down button. Each press runs Command with a SpinEventArgs of its direction and
    /// raises Spin.
    /// </summary>
    public class ButtonSpinner : ContentControl
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonSpinner), new PropertyMetadata(null));

        private readonly RepeatButton increaseButton = new RepeatButton { Content = "\u25B2" };
        private readonly RepeatButton decreaseButton = new RepeatButton { Content = "\u25BC" };

        public ButtonSpinner()
        {
            var panel = new UniformGrid { Rows = 2, Columns = 1 };
            panel.Children.Add(increaseButton);
            panel.Children.Add(decreaseButton);
            Content = panel;
            increaseButton.Click += (sender, e) => OnSpin(SpinDirection.Increase);
            decreaseButton.Click += (sender, e) => OnSpin(SpinDirection.Decrease);
        }

        public event EventHandler<SpinEventArgs> Spin;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected virtual void OnSpin(SpinDirection direction)
        {
            var args = new SpinEventArgs(direction);
            if (Spin != null)
                Spin(this, args);
            ICommand command = Command;
            if (command != null && command.CanExecute(args))
                command.Execute(args);
        }
    }

    /// <summary>
    /// The repeat timer of a held spin button. A first-generation timer waits the initial delay
    /// once; the second generation repeats at the repeat rate. Tick is raised on the dispatcher
    /// with the timer as sender.
    /// </summary>
    public sealed class WpfSpinButtonTimer : IDisposable
    {
        private readonly DispatcherTimer timer;
        private readonly EventHandler tick;

        public WpfSpinButtonTimer(bool isGeneration1, EventHandler tick, SpinDirection direction)
        {
            IsGeneration1 = isGeneration1;
            Direction = direction;
            this.tick = tick;
            // The system's keyboard delay (0-3: 250-1000 ms) and repeat speed (0-31: about 2.5-30
            // per second), as a held key repeats.
            TimeSpan interval = isGeneration1
                ? TimeSpan.FromMilliseconds(250 * (SystemParameters.KeyboardDelay + 1))
                : TimeSpan.FromMilliseconds(400.0 / (1 + SystemParameters.KeyboardSpeed * 11.0 / 31.0));
            timer = new DispatcherTimer { Interval = interval };
            timer.Tick += Timer_Tick;
        }

        public bool IsGeneration1 { get; private set; }

        public SpinDirection Direction { get; private set; }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (IsGeneration1)
                timer.Stop();
            if (tick != null)
                tick(this, e);
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Tick -= Timer_Tick;
        }
    }
}
