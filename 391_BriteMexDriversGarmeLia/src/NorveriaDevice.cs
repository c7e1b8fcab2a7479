/*
 * Abstract base for IR-driven toys on top of RedRatDevice: subclasses implement Start and
 * SendingLoop, which StartSendingThread runs on a background STA thread. Stop signals that loop
 * only by clearing RepeatSending, so a SendingLoop has to poll the flag to end. Disconnect clears
 * the same flag before releasing the hardware.
 */
using System;
using System.Threading;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.GarmeLia
{
  public abstract class NorveriaDevice : RedRatDevice
  {
    public enum Location
    {
      Left,
      Right,
      Center
    }

    public enum Pattern
    {
      Pattern1,
      Pattern2,
      Pattern3,
      Pattern4,
      Pattern5,
      // The pattern names 423 VraDevices uses (other version)
      A = Pattern1, B = Pattern2, C = Pattern3, D = Pattern4, E = Pattern5
    }

    public enum Function
    {
      Light,
      Action,
      LightAction,
      LightSound,
      ActionSound,
      LightActionSound,
      // The effect names 423 VraDevices uses (other version): the visual and the animated toy, and sound (sent as the plain pattern)
      Visual_Jaime_1 = Light, Animal_1 = Action, Sound = 12288
    }

    public abstract void Start (Function function, Pattern pattern, Location location);

    protected bool RepeatSending { get; private set; }
    private Thread sendingThread;


    protected void StartSendingThread()
    {
      this.sendingThread = new Thread (SendingLoop);
      this.sendingThread.SetApartmentState (ApartmentState.STA);
      this.sendingThread.IsBackground = true;
      this.sendingThread.Name = "SendingLoopThread";
      // Set before the thread starts so the loop sees true on its first check; setting it
      // afterwards could let the loop end at once.
      this.RepeatSending = true;
      this.sendingThread.Start();
    }

    protected abstract void SendingLoop();

    public void Stop()
    {
      OdsTrace.Instance.WriteVerbose ("Stop() BEGIN");

      // Stop needs a connection and throws before touching the thread when none exists.
      if (!this.IsConnected)
        throw new Exception ("Not Connected");

      if (this.sendingThread != null && this.sendingThread.IsAlive)
      {
        this.RepeatSending = false;

        if (this.sendingThread.IsAlive)
        {
          OdsTrace.Instance.WriteVerbose ("Stop() - waiting for sending thread to stop");
          // On timeout the exception skips the reset below, so sendingThread keeps pointing at the
          // still-running thread.
          if (!this.sendingThread.Join (1000))
            throw new Exception ("Norveria: Could not stop sending within 1000 ms");
        }
      }

      OdsTrace.Instance.WriteVerbose ("Stop() END");
      this.sendingThread = null;
    }


    public NorveriaDevice (string name)
      : base (name)
    {
      this.RepeatSending = false;
    }

    public override void Disconnect()
    {
      this.RepeatSending = false;
      base.Disconnect();
    }
  }
}
