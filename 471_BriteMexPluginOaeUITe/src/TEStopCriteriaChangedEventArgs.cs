/*
 * Carries one measure button's accepted sweep count, timeout, timeout switch and validation flag;
 * TeContextMenu fills it from its stop criteria dialog when that submenu closes and raises
 * StopCriteriaChanged with it.
 */
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te {
  public class TeStopCriteriaChangedEventArgs : ButtonConfigChangedEventArgs {

    private int acceptedSweeps;
    private int timeout;
    private bool timeoutEnabled;
    private bool validated;

    public bool Validated {
      get {return validated; }
      set {validated = value;}
    }

    public int AcceptedSweeps {
      get { return acceptedSweeps; }
      set { acceptedSweeps = value; }
    }

    public bool TimeoutEnabled {
      get { return timeoutEnabled; }
      set { timeoutEnabled = value; }
    }

    public int Timeout {
      get {return timeout; }
      set {timeout = value;}
    }

    /// <summary>
    /// Values pass through the setters with no range checks, and the timeout is carried even when
    /// TimeoutEnabled is false.
    /// </summary>
    public TeStopCriteriaChangedEventArgs(int measureButtonIndex, int acceptedSweeps, int timeout, bool timeoutEnabled, bool validated)
      : base(measureButtonIndex) {
      this.AcceptedSweeps = acceptedSweeps;
      this.Timeout = timeout;
      this.TimeoutEnabled = timeoutEnabled;
      this.Validated = validated;
    }
  }
}
