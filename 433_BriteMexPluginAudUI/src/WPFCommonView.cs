/*
 * Base measure control for the audiometry views. It offers virtual no-op hooks that subclasses
 * override, events for command requests, and forwarding of keyboard shortcuts. Preview key-down
 * and key-up events are turned into Win32-style keyboard messages (WM_KEYDOWN or WM_KEYUP, a
 * virtual-key code and a packed lParam) and raised through ProcessKeyPreviewMsg. This is skipped
 * when focus is in a text box or menu. The Handled value a subscriber sets decides whether the WPF
 * key event is marked handled and whether base processing runs. A public ProcessShortCuts overload
 * does the same for WinForms Keys values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
	public class WPFCommonView : MeasureControl.MeasureControl, IWPFView
	{
        private IConfiguration configuration;

        public WPFCommonView()
		{
		}

		public virtual EarStates SelectedEar { get; set; }

		public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;
		protected virtual void OnCommandRequest( EventArgs<CPCommandDescriptor> eventArgs )
		{
			if ( CommandRequest != null )
			{
				CommandRequest( this, eventArgs );
			}
		}

        public event EventHandler<CommandEventArgs> Command;

        /// <summary>
        /// The sender argument is ignored, and the event is always raised with this control as
        /// sender.
        /// </summary>
        protected virtual void OnCommand( object sender, CommandEventArgs eventArgs )
        {
            if ( Command != null )
            {
                Command( this, eventArgs );
            }
        }

        public virtual IAudioDevice Audiometer { get; set; }

        public virtual IConfiguration Configuration
        {
            get { return configuration; }
            set
            {
                this.configuration = value;
            }
        }

        #region Test execution keyboard shortcuts
        /// <summary>
        /// These are Win32 message ids and virtual-key codes used to build the forwarded keyboard
        /// message.
        /// </summary>
        protected const int WM_KEYDOWN = 0x100;
        protected const int WM_KEYUP = 0x101;
        protected const int WM_SYSKEYDOWN = 0x104;
        protected const int WM_SYSKEYUP = 0x105;

        protected const int VK_SHIFT = 0x10;
        protected const int VK_CONTROL = 0x11;
        protected const int VK_MENU = 0x12;

        public event EventHandler<ProcessKeyPreviewMsgArgs> ProcessKeyPreviewMsg;

        public virtual void UpdateView(IAudioMeasurement audiogram)
		{
		}

		public virtual void UpdateControl(IConfiguration config)
		{
		}

        public virtual void UpdateControl( IMeasurementSettings meas,
                                           IDeltaMeasurementSettings deltaMeas )
        {
        }

		public virtual void SetStimulusDescription(string description)
		{
		}

		public virtual void UpdateReadonlyPartOfView(IAudioMeasurement audiogram)
		{
		}

		public virtual void Activate(bool activate)
		{
		}

        public virtual void SetPta( PtaInfo ptaInfo )
        {
        }

		public virtual void SetCptAma( int cptAmaLeft, int cptAmaRight )
        {
        }

        public virtual void SetSii( int siiLeft, int siiRight )
        {
        }

        /// <summary>
        /// WPF reports Alt combinations as Key.System with the real key in SystemKey. This routes
        /// either key to the same handler and stores the result in e.Handled.
        /// </summary>
        private void ProcessShortCuts( KeyEventArgs e )
        {
            if ( e.Key != Key.System )
            {
                // Look at key presses with the Key values
                e.Handled = ProcessShortCuts( e.Key, e.IsDown, e.IsRepeat );
                return;
            }

            // Look at key presses with the SystemKey values
            e.Handled = ProcessShortCuts( e.SystemKey, e.IsDown, e.IsRepeat );
        }

        private bool ProcessShortCuts( Key key, bool isDown, bool isRepeat )
        {
            bool extendedKey = false;

            // VirtualKeyFromKey gives separate left and right codes for modifier keys. The switch
            // maps them to the generic VK_MENU, VK_CONTROL and VK_SHIFT codes, and flags the
            // right-hand ones as extended. Other keys keep their converted code.
            var virtualKey = KeyInterop.VirtualKeyFromKey( key );

            switch ( key )
            {
                case Key.RightAlt:
                    extendedKey = true;
                    virtualKey = VK_MENU;
                    break;

                case Key.RightCtrl:
                    extendedKey = true;
                    virtualKey = VK_CONTROL;
                    break;

                case Key.RightShift:
                    extendedKey = true;
                    virtualKey = VK_SHIFT;
                    break;

                case Key.LeftAlt:
                    virtualKey = VK_MENU;
                    break;

                case Key.LeftCtrl:
                    virtualKey = VK_CONTROL;
                    break;

                case Key.LeftShift:
                    virtualKey = VK_SHIFT;
                    break;
            }

            return ProcessShortCuts( virtualKey, isDown, isRepeat, extendedKey );
        }

        private bool ProcessShortCuts( int virtualKey, bool down, bool repeat, bool extented )
        {
            // lParam follows the Win32 keystroke layout. Bits 0 to 15 hold the repeat count (1),
            // bit 24 is the extended flag (the only bit scanCode sets), bit 30 is the previous key
            // state and bit 31 is the transition state. For example, releasing right Ctrl gives
            // 0x00000001 | 0x01000000 | 0x40000000 | 0x80000000 = 0xC1000001.
            int lParam = 1;

            int scanCode = extented ? 0x01000000 : 0;
            int prevState = repeat || !down ? 0x40000000 : 0;
            // unchecked is needed because 0x80000000 exceeds int.MaxValue.
            int transState = !down ? unchecked( (int)0x80000000 ) : 0;
            lParam |= scanCode |
                      prevState |
                      transState;

            int msgId = down ? WM_KEYDOWN : WM_KEYUP;

            HwndSource hWndSource = PresentationSource.FromVisual( this ) as HwndSource;

            // When the control is not hosted in an HwndSource, for example before it is shown,
            // nothing is raised and the key stays unhandled.
            if ( hWndSource == null )
            {
                return false;
            }

            IntPtr hWnd = hWndSource.Handle;

            var args = new ProcessKeyPreviewMsgArgs( hWnd, msgId, new IntPtr( virtualKey ),
                                                      new IntPtr( lParam ) );

            return onProcessKeyPreviewMsg( args );
        }


        /// <summary>
        /// If the WinForms key value maps to no WPF Key, this returns false without raising
        /// anything.
        /// </summary>
        public bool ProcessShortCuts( System.Windows.Forms.Keys keyData, bool isDown, bool repeat )
        {
            Key key = KeyInterop.KeyFromVirtualKey( (int)keyData );

            if ( key == Key.None )
            {
                return false;
            }

            return ProcessShortCuts( key, isDown, repeat );
        }


        protected override void OnPreviewKeyDown( KeyEventArgs e )
        {
            // Dont grab hot keys when the key is captured by a text box...
            if ( !( Keyboard.FocusedElement is TextBoxBase ) &&
                   !( Keyboard.FocusedElement is MenuBase ) &&
                   !( Keyboard.FocusedElement is MenuItem ) )
            {
                ProcessShortCuts( e );
            }

            // The base handler runs only when no ProcessKeyPreviewMsg subscriber marked the
            // message handled.
            if ( !e.Handled )
            {
                base.OnPreviewKeyDown( e );
            }
        }


        protected override void OnPreviewKeyUp( KeyEventArgs e )
        {
            // Dont grab hot keys when the key is captured by a text box...
            if ( !( Keyboard.FocusedElement is TextBoxBase ) &&
                   !( Keyboard.FocusedElement is MenuBase ) &&
                   !( Keyboard.FocusedElement is MenuItem ) )
            {
                ProcessShortCuts( e );
            }

            if ( !e.Handled )
            {
                base.OnPreviewKeyUp( e );
            }
        }
        #endregion

        /// <summary>
        /// Returns Handled as the subscribers left it, or the argument's initial value when there
        /// are no subscribers.
        /// </summary>
        private bool onProcessKeyPreviewMsg( ProcessKeyPreviewMsgArgs e )
        {
            EventHandler<ProcessKeyPreviewMsgArgs> handler = ProcessKeyPreviewMsg;
            
            if ( handler != null )
            {
                handler( this, e );
            }
            
            return e.Handled;
        }
	}
}
