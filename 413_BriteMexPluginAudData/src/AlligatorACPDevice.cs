namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using BriteMex.Drivers;

    /// <summary>
    /// Driver of the audiometer control panel (ACP): a keypad with two encoders and key LEDs on
    /// the same USB controller as the audiometer. Key and encoder presses are raised as KeyEvent
    /// and EncoderEvent; the LEDs are set with the LED commands.
    /// </summary>
    public class AlligatorACPDevice : AlligatorDeviceBase
    {
        public static readonly int ACP_USB_PID = 0x0016;

        private readonly Device _info = new Device();

        public AlligatorACPDevice()
            : base(ACP_USB_PID, "ACP", SilabsDeviceType.ACP)
        {
            var handlers = new TokenHandlersACP();
            handlers.KeyEvent += (sender, e) => { var h = KeyEvent; if (h != null) h(this, e); };
            handlers.EncoderEvent += (sender, e) => { var h = EncoderEvent; if (h != null) h(this, e); };
            base.tokenHandler = handlers;
            Services.AddService(typeof(IGetDeviceInfoCommand), new GetDeviceInfoCommand());
        }

        public event EventHandler<AcpKeyEventArgs> KeyEvent;

        public event EventHandler<AcpEncoderEventArgs> EncoderEvent;

        public override void SendHeartBeat()
        {
            Execute(new SendHeartBeatCommand());
        }

        public override Device DeviceInfo
        {
            get
            {
                _info.Name = displayName;
                _info.SerialNumber = tokenHandler.sharedMembers.silabsDevice.SerialNo;
                return _info;
            }
        }

        protected override void DefineStaticCapabilities(Dictionary<Type, bool> staticCapabilities)
        {
        }

        public override Array GetPortOptions()
        {
            return new[] { new SilabsPortOptions { DeviceName = "ACP", ProductId = ACP_USB_PID } };
        }

        public override IAudDevice<SilabsPortOptions> CreateNewInstance()
        {
            return new AlligatorACPDevice();
        }
    }
}
