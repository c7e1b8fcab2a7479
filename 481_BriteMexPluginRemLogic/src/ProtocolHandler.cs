using System;
using System.Diagnostics;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using Plugin = BriteMex.Plugin;   //namespace alias
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Rem.Logic
{
  public abstract class ProtocolHandler : IDisposable
  {
    //Member variables

    /// <summary>
    /// Set to the name of the Protocol handler we are implementing
    /// </summary>
    protected string DerivedClassName;

    /// <summary>
    /// Tells if we are in "running" state
    /// </summary>
    [Flags]
    public enum Activity : uint
    {
      Idle = 0,
      Transient = 1,                            // Bit mask for transient state
      Running = 2,                              // Bit mask for running state
      /// <summary>
      /// Starting has only the Transient bit; Stopping has both bits, so Running alone means a
      /// measurement is in steady progress.
      /// </summary>
      Starting = Transient + 0,
      Stopping = Transient + Running
    }
    protected Activity activity;

    /// <summary>
    /// Tells if the device is connected
    /// </summary>
    protected bool connected;

    /// <summary>
    /// Tells about our doings.
    /// </summary>
    [Flags]
    public enum ObjectState : uint
    {
      Nonexistent = 0x00,                       // Dummy state signifying that there is no object

      Closed = 0x10,                            // Stationary states
      Open = 0x20,
      /// <summary>
      /// Disposed is Closed|Open bits combined, so it is not a separate bit and must be compared as
      /// a whole value.
      /// </summary>
      Disposed = 0x30,

      Rising = 0x01,                            // Transient states
      Opening = 0x02,
      Closing = 0x04,
      Disposing = 0x08,

      StationaryMask = 0xF0,
      TransientMask = 0x0F
    }
    internal ObjectState objectState;

    protected DeviceControl dc;
    protected FWEventHandler onFWEvent;
    protected ErrorEventHandler onDeviceError;
    protected ConnectedEventHandler onConnected;
    protected DisconnectedEventHandler onDisconnected;

    /// <summary>
    /// Receipt of a firmware packet, implemented by the derived protocol handler
    /// </summary>
    /// <param name="garbage"></param>
    /// <param name="packetArg"></param>
    protected abstract void OnFWEvent(Object garbage, DevicePacketEventArgs packetArg);

    //Constructor
    public ProtocolHandler(DeviceControl dc)
    {
      if (dc == null)
        return;

      // With a null dc the constructor returns early, leaving the state Nonexistent and no
      // handlers bound.
      objectState = ObjectState.Rising;

      this.dc = dc;
      connected = false;

      onDeviceError = OnDeviceError;
      onConnected = OnConnected;
      onDisconnected = OnDisconnected;
      onFWEvent = OnFWEvent;
      DerivedClassName = "ProtocolHandler";
     }

    //Destructor
    //Do nothing explicitly in a destructor itself, because that prevents child class destructors from being fired!
    //https://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx

    //Members
    public virtual void Dispose()
    {
      if (dc != null)
      {
        dc.OnDeviceError -= onDeviceError;
        dc.OnConnected -= onConnected;
        dc.OnDisconnected -= onDisconnected;

        onDeviceError = null;
        onConnected = null;
        onDisconnected = null;
        onFWEvent = null;
        dc = null;

        objectState = ObjectState.Disposed;
        return;
      }
    }

    protected virtual bool Open()
    {
      if (objectState == ObjectState.Closed)
      {
        // Set "Opening" state
        objectState |= ObjectState.Opening;

        // Register for callback method for different events
        dc.OnDeviceError += onDeviceError;
        dc.OnConnected += onConnected;
        dc.OnDisconnected += onDisconnected;

        // Check if connected
        connected = dc.IsConnected(false);            // set "connected" status accordingly
        return true;
      }
      else
        return false;
    }

    public virtual void Close()
    {
      // Close accepts both a half-opened handler (Closed|Opening) and a fully open one; any other
      // state is ignored.
      if (objectState == (ObjectState.Closed | ObjectState.Opening) ||
          objectState == ObjectState.Open)
      {
        if (activity == Activity.Running)
          Stop();

        objectState |= ObjectState.Closing;

        dc.OnDeviceError -= onDeviceError;
        dc.OnConnected -= onConnected;
        dc.OnDisconnected -= onDisconnected;

        connected = false;

        // Clear the "Open" and "Closing" bits, set the "Closed" bit
        objectState = objectState & (ObjectState.Rising | ObjectState.Opening | ObjectState.Disposing) | ObjectState.Closed;
        return;
      }
    }

    public virtual void Stop()
    {
      // Stop only runs when state is exactly Open, so a call during Opening is only traced.
      if (objectState != ObjectState.Open)
        Trace.Write(string.Format("- Logic.{0}.Stop() called with objectState={1}\n", DerivedClassName, objectState.ToString()));
      else
        lock (dc)
        {
          if (activity == Activity.Running)
          {
            try
            {
              // Marks the Stopping state so a reentrant Stop from an error or disconnect callback
              // skips the Running check.
              activity |= Activity.Transient;
              Trace.Write("> Logic." + DerivedClassName + ".Stop() begin\n");
              dc.OnFWEvent -= onFWEvent;
              if (connected)
              {
                // Connection is rechecked with the device and the flag refreshed before the stop
                // command is sent.
                if (connected = dc.IsConnected(false))
                  dc.StopMeasurement();
              }
            }
            catch (Exception e)
            {
              Trace.Write(e.ToString());
            }
            finally
            {
              Trace.Write("< Logic." + DerivedClassName + ".Stop() done\n");
              // Idle is set in finally, so a failed stop still leaves the handler ready for
              // another start.
              activity = Activity.Idle;
            }
          }
        }
    }

    public static void Convert161To21Resolution(int[] src_cB_, int[] dst_cB_)
    {
      uint j;
      double sum;
      uint i;
      int srcIndex;

      dst_cB_[0] = -32767;
      // The first eight source bins are copied straight into bands 1 to 8 without power summing.
      for (j = 0; j < 8; j++)
      {
        if (src_cB_[j] == -32767)
        {
          StackTrace st = new StackTrace();
          string msg = "Conversion to 1/3 called with a modified 1/24 curve\n" + st.ToString();
          BriteMex.Diagnostics.OdsTrace.Instance.WriteError(msg);
        }
        dst_cB_[j + 1] = src_cB_[j];
        // Each copied source bin is overwritten with -32767, so a second call on the same array is
        // reported by the check above. Callers that need the source intact pass a copy.
        src_cB_[j] = -32767;
      }

      // Bands 9 to 19 each sum eight bins starting at 68, so they consume bins 68 to 155; the last
      // band reads the remaining bins 156 to 160.
      for (i = 9, srcIndex = 68; i <= 19; i++)
      {
        for (j = 0, sum = 0; j < 8; j++, srcIndex++)
        {
          // Each value is in cB; 0.0230258... is ln(10)/100, so Exp turns cB into linear power,
          // e.g. 100 cB (10 dB) gives 10.
          sum += Math.Exp(0.02302585092994046 * src_cB_[srcIndex]);
        }
        // 43.429... is 100/ln(10), turning the summed power back to cB; adding 0.5 before the cast
        // rounds non-negative results to nearest.
        dst_cB_[i] = (int)(Math.Log(sum) * 43.42944819032518 + 0.5);
      }

      for (j = 0, sum = 0, srcIndex = 156; j < 5; j++, srcIndex++)
      {
        sum += Math.Exp(0.02302585092994046 * src_cB_[srcIndex]);
      }

      // Only five bins feed the last band, so the mean power is scaled to eight bins, adding about
      // 20.4 cB (10*log10(8/5) dB).
      sum = sum / 5 * 8;
      dst_cB_[20] = (int)(Math.Log(sum) * 43.42944819032518 + 0.5);
    }

    public static void Convert161To21ResolutionOriginal(int[] src_cB_, int[] dst_cB_)
    {
      uint j;
      double sum;
      uint i;
      int srcIndex;

      const double key2 = 0.02302585092994046;
      const double key1 = 43.42944819032518;

      dst_cB_[0] = -32767;

      for (j = 0, srcIndex = 8, sum = 0; j < 4; j++, srcIndex++)
      {
        sum += Math.Exp(key2 * src_cB_[srcIndex]);
      }
      // Four bins give half the power of eight, so 30 cB (3 dB) is added to match full bands.
      dst_cB_[1] = (int)(Math.Log(sum) * key1 + 30.0 + 0.5);   // Add 30 (or 3.0 dB in cB) then round to nearest integer value

      // srcIndex continues from 12 after the first band, so bands 2 to 19 read bins 12 to 155 and
      // the last band reads 156 to 160.
      for (i = 2; i <= 19; i++)
      {
        for (j = 0, sum = 0; j < 8; j++, srcIndex++)
        {
          sum += Math.Exp(key2 * src_cB_[srcIndex]);
        }
        dst_cB_[i] = (int)(Math.Log(sum) * key1 + 0.5);
      }
      for (j = 0, sum = 0; j < 5; j++, srcIndex++)
      {
        sum += Math.Exp(key2 * src_cB_[srcIndex]);
      }
      sum = sum / 5 * 8;
      dst_cB_[20] = (int)(Math.Log(sum) * key1 + 0.5);
    }

    public static void Convert161To21ResolutionHitBox(int[] src_cB_, int[] dst_cB_)
    {
      uint j;
      double sum;
      uint i;
      int srcIndex;

      // key3 and key1 are not the plain ln(10)/100 and 100/ln(10) used elsewhere, so results
      // differ slightly from the other conversions.
      const double key3 = 0.023104906018664842;

      const double key1 = 43.2808512266689;

      // Convert to power, then sum eight 1/24-octave results, then round to nearest integer value
      dst_cB_[0] = -32767;
      // Starting at bin 4, nineteen groups of eight read bins 4 to 155, and the last four read 156
      // to 159; bin 160 is never used.
      for (i = 0, srcIndex = 4; i < 19; i++)
      {
        for (j = 0, sum = 0; j < 8; j++, srcIndex++)
        {
          sum += Math.Exp(key3 * src_cB_[srcIndex]);
        }
        dst_cB_[1 + i] = (int)(Math.Log(sum) * key1 + 0.5);
      }

      //Converting the last value which is from 4 remaining values
      for (j = 0, sum = 0; j < 4; j++, srcIndex++)
      {
        sum += Math.Exp(key3 * src_cB_[srcIndex]);
      }
      dst_cB_[20] = (int)(Math.Log(sum) * key1 + (double)3.0 * 10.0 + 0.5);   // Add 30 (or 3.0 dB in cB) then round to nearest integer value
    }

    public static void Convert161To21ResolutionGain(int[] src_cB_, int[] dst_cB_)
    {
      int i, j, idx, divider;
      double sum;
      dst_cB_[0] = -32767;

      // This variant averages cB values directly rather than summing power, and the int cast
      // truncates toward zero.
      for (i = 0, idx = 8, divider = 4, sum = 0; i < divider; i++, idx++)      // average of 4 values
        sum += (double)src_cB_[idx] / divider;

      dst_cB_[1] = (int)sum;

      for (i = 2; i <= 19; i++)
      {
        for (j = 0, divider = 8, sum = 0; j < divider; j++, idx++)          // average of 8 values
          sum += (double)src_cB_[idx] / divider;
        dst_cB_[i] = (int)sum;
      }

      for (divider = 4, sum = 0, i = 0; i < divider; i++, idx++)
        sum += (double)src_cB_[idx] / divider;            // average of 4 values

      dst_cB_[20] = (int)sum;
    }

    //Callbacks
    /// <summary>
    /// Receipt of serial event
    /// </summary>
    /// <param name="garbage"></param>
    /// <param name="e"></param>
    private void OnDeviceError(Object garbage, ErrorEventArgs e)
    {
      Trace.WriteLine("- Logic." + DerivedClassName + ".OnDeviceError: " + e.ToString());

      // Stop measurement
      if (activity == Activity.Running)
      {
        Stop();
      }
    }

    /// <summary>
    /// When DSP device get connected, it raised connected event
    /// </summary>
    /// <param name="garbage"></param>
    /// <param name="connectArg"></param>
    private void OnConnected(Object garbage, ConnectEventArgs connectArg)
    {
      Trace.Write("- Logic." + DerivedClassName + ".OnConnected()\n");
      connected = true;
    }

    /// <summary>
    /// DSP device raise disconneted event on unexpected disconnection. If measurement is ongoing, then stop it
    /// </summary>
    /// <param name="garbage"></param>
    /// <param name="anotherGarbage"></param>
    private void OnDisconnected(Object garbage, EventArgs anotherGarbage)
    {
      Trace.Write("- Logic." + DerivedClassName + ".OnDisconnected()\n");
      connected = false;

      if (activity == Activity.Running)
      {
        Stop();
      }
    }

    protected static void ReadPacketInfo(ref int index, DevicePacket packet, out int VuLeft, out int VuRight, out FWEarStates Ear, out Microphones Mic)
    {
      int temp;

      temp = packet.GetInt(ref index);
      // Two 12-bit values are packed in the lower 24 bits: bits 12 to 23 give left, bits 0 to 11
      // right.
      VuLeft = (temp & 0xFFF000) >> 12;
      VuRight = temp & 0xFFF;


      Ear = (FWEarStates)packet.GetInt(ref index);
      Mic = (Microphones)packet.GetInt(ref index);
    }

    protected static FftCurve ReadFft(ref int index, DevicePacket packet)
    {
      FftCurve fft = new FftCurve();

      // 161 values packed two per integer
      for (int i = 0; i < 81; i++)
      {
        int two_dB = packet.GetInt(ref index);
        int dB_left = (two_dB & 0xFFF000) >> 12;
        int dB_right = two_dB & 0xFFF;
        int j = i * 2;
        fft[j] = dB_left;
        j++;
        // 81 integers carry 162 slots; the right half of the last one is skipped to keep exactly
        // 161 values.
        if (j == 161) break;
        fft[j] = dB_right;
      }
      return fft;
    }

    public double CalcLevel_cB(int[] values)
    {
      double p = 0;

      // An empty array gives p = 0, and Log10(0) returns negative infinity.
      foreach (int s in values)
      {
        // cB to linear power: 100 cB is 10^1, and two bins of 100 cB sum to about 103 cB.
        p += Math.Pow(10.0, s / 100.0);
      }

      return 100.0 * Math.Log10(p);
    }

    public double CalcLevel_dB(double[] values)
    {
      double p = 0;

      foreach (double s in values)
      {
        p += Math.Pow(10.0, s / 10.0);
      }

      return 10.0 * Math.Log10(p);
    }

    /// <summary>
    /// Computes the broadband level of a 161 point spectrum after converting it to the 1/3 octave scale.
    /// </summary>
    /// <param name="values">Array of 161 cB values</param>
    /// <returns></returns>
    internal double CalcLevelFromMixedSpectrum_cb(int[] values)
    {
      int[] tmp = values.Clone() as int[];
      int[] dlist_cB_ = new int[21];

      // Convert to 1/3 octave scale
      Convert161To21Resolution(tmp, dlist_cB_);

      // Compute the broadband level for the 1/3 octave scale
      return CalcLevel_cB(dlist_cB_);
    }
  }
}
