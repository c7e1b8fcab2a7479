/*
 * Shows a modal message box with the given text. Each call builds a fresh dialog from the injected
 * factory and passes a new view model holding the message, with a zero window handle.
 */
using System;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper.InstallerLayout
{
    public class MessageBoxFactory
    {
        private readonly Func<IDialog<MessageBoxWindow, MessageBoxWindowVM>> _factory;

        public MessageBoxFactory(Func<IDialog<MessageBoxWindow, MessageBoxWindowVM>> factory)
        {
            _factory = factory;
        }

        public bool? Show(string message)
        {
            return _factory().ShowDialog(new MessageBoxWindowVM
            {
                Text = message
            }, IntPtr.Zero);
        }

       
    }
}
