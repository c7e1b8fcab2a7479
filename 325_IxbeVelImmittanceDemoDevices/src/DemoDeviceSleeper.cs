/*
 * Decides once, in the constructor, whether demo delays are skipped, and Sleep then blocks the
 * calling thread only when they are not. The answer comes from a development flag, or else from
 * whether the F key is held while the sleeper is built, read on the WPF dispatcher thread. Sleep
 * never rechecks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.DemoDevices
{
    [ExcludeFromCodeCoverage]
    internal sealed class DemoDeviceSleeper
    {
        /// <summary>
        /// Fixed after construction; true makes Sleep return at once.
        /// </summary>
        private bool _demoIsFast;

        internal DemoDeviceSleeper()
        {
            SetDemoIsFast();
        }

        private void SetDemoIsFast()
        {
            _demoIsFast = DevelopmentTweaks.FastDemoDevice;
            if (_demoIsFast)
                return;

            // WPF is touched only where it is present: without it (under Mono) there is no
            // dispatcher and no keyboard to read, as when Application.Current is null.
            if (Type.GetType(WpfApplicationType, false) == null)
            {
                _demoIsFast = false;
                return;
            }

            SetDemoIsFastFromKeyboard();
        }

        private const string WpfApplicationType =
            "System.Windows.Application, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

        private void SetDemoIsFastFromKeyboard()
        {
            if (Application.Current == null)
            {
                _demoIsFast = false;
                return;
            }

            // Keyboard state is read on the dispatcher thread, so a call from another thread
            // re-runs the whole decision there through a synchronous Invoke, and the field is
            // already set when Invoke returns.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke((Action)(() => { SetDemoIsFast(); }));
                return;
            }

            _demoIsFast = Keyboard.IsKeyDown(Key.F);
        }

        internal void Sleep(int ms)
        {
            if (!_demoIsFast)
                Thread.Sleep(ms);
        }
    }
}
