/*
 * Wraps one RedRat3 USB IR unit plus the AVDevice entry found by name in the RedRat IR database.
 * Connect and Disconnect swap the redRat3 handle under the shared mutex and report the result
 * through ConnectedChanged, while IsConnected just tests the handle. fireError queues an exception
 * and raises Error without arguments, so handlers read ErrorQueue for details.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using RedRat;
using RedRat.AVDeviceMngmt;
using RedRat.RedRat3;
using RedRat.RedRat3.USB;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.GarmeLia
{
  public class RedRatDevice : IDisposable
  {
    protected IRedRat3 redRat3;
    protected AVDevice avDevice;

    public ConcurrentQueue<Exception> ErrorQueue { get; private set; }

    public void ErrorQueueClear()
    {
      Exception ex;
      while (ErrorQueue.TryDequeue (out ex))
      {
      }
    }

    public event Action Error;

    protected void fireError (Exception ex)
    {
      ErrorQueue.Enqueue (ex);
      Error?.Invoke();
    }

    public event Action<bool> ConnectedChanged;

    protected object mutex = new object();

    public RedRatDevice (string name)
    {
      // The first entry whose Name matches exactly wins; no match makes the constructor throw.
      foreach (AVDevice avDevice in IrDatabase.CreateDB().AVDevices)
      {
        if (avDevice.Name == name)
        {
          this.avDevice = avDevice;
          break;
        }
      }
      if (this.avDevice == null)
        throw new ArgumentException (name + " was not found in RedRat IR database");

      ErrorQueue = new ConcurrentQueue<Exception>();
    }

    public bool Connect()
    {
      try
      {
        lock (this.mutex)
        {
          // Releases any earlier handle first, so a reconnect can fire ConnectedChanged(false)
          // before true. When no unit is found, redRat3 stays null and Connect returns false.
          this.Disconnect();

          var locations = RedRat3USBImpl.FindRedRat3s();
          if (locations.Length > 0)
          {
            this.redRat3 = (IRedRat3) locations.First().GetRedRat();
            OdsTrace.Instance.WriteVerbose ("Connected: " + this.redRat3.DeviceInformation.ProductName + " v" + this.redRat3.FirmwareVersion);
          }
        }
      }
      catch (Exception ex)
      {
        OdsTrace.Instance.WriteVerbose ("Connect failed: " + ex.Message);
        this.redRat3 = null;
      }

      ConnectedChanged?.Invoke (this.redRat3 != null);

      return this.redRat3 != null;
    }

    public virtual void Disconnect()
    {
      lock (this.mutex)
        if (this.redRat3 != null)
        {
          this.redRat3.Dispose();
          this.redRat3 = null;

          // Raised only when a handle was actually released.
          ConnectedChanged?.Invoke (false);
        }
    }

    public bool IsConnected => this.redRat3 != null;

    ~RedRatDevice() => Disconnect();

    public void Dispose()
    {
      Disconnect();
      RedRat3USBImpl.DisposeOfAll();
    }
  }
}
