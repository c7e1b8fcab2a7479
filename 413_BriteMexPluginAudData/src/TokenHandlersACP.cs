namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using BriteMex.Diagnostics;
    using BriteMex.Drivers;

    /// <summary>
    /// Replies of the audiometer control panel (ACP, the keypad with encoders and LEDs): key and
    /// encoder events are raised as KeyEvent and EncoderEvent; the rest of the protocol is the
    /// common one of the USB device family.
    /// </summary>
    public class TokenHandlersACP : BaseTokenHandler
    {
        public TokenHandlersACP()
        {
            // The panel answers the common device queries (version, serial number, self test) the
            // same way the audiometer does, so it keeps the same shared members.
            base.sharedMembers = new AlligatorSharedMembers();
        }

        public event EventHandler<AcpKeyEventArgs> KeyEvent;

        public event EventHandler<AcpEncoderEventArgs> EncoderEvent;

        /// <summary>A key went down (action 0) or up (action 1): "KEY scancode action".</summary>
        public void KEY(int scanCode, int keyAction)
        {
            OdsTrace.Instance.WriteVerbose("ACP key " + scanCode + " " + keyAction);
            EventHandler<AcpKeyEventArgs> handler = KeyEvent;
            if (handler != null)
            {
                handler(this, new AcpKeyEventArgs((AcpScanCode)scanCode, (AcpKeyAction)keyAction));
            }
        }

        /// <summary>An encoder turned count steps (negative: down) on channel 1 or 2: "ENC scancode channel count".</summary>
        public void ENC(int scanCode, int channel, int count)
        {
            OdsTrace.Instance.WriteVerbose("ACP encoder " + scanCode + " " + channel + " " + count);
            EventHandler<AcpEncoderEventArgs> handler = EncoderEvent;
            if (handler != null)
            {
                handler(this, new AcpEncoderEventArgs((AcpScanCode)scanCode, channel == 2 ? Channel.Ch2 : Channel.Ch1, count));
            }
        }
    }
}
