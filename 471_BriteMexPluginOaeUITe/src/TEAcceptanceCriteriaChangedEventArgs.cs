/*
 * Carries one measure button's index, the acceptance criteria chosen in TeContextMenu and that
 * choice's validation result; the menu raises AcceptanceCriteriaChanged with it when the
 * acceptance criteria submenu closes.
 */
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.Te {

  public class TeAcceptanceCriteriaChangedEventArgs : ButtonConfigChangedEventArgs {

    private TeAcceptanceCriteria acceptanceCriteria;
    /// <summary>
    /// Copied from the menu control's Validated flag; the criteria are sent whether or not it is
    /// true.
    /// </summary>
    private bool validated;

    public bool Validated {
      get { return validated; }
      set { validated = value; }
    }

    public TeAcceptanceCriteria AcceptanceCriteria {
      get { return acceptanceCriteria; }
      set { acceptanceCriteria = value; }
    }

    public TeAcceptanceCriteriaChangedEventArgs(int measureButtonIndex, TeAcceptanceCriteria acceptanceCriteria, bool validated)
      : base(measureButtonIndex) {
      this.acceptanceCriteria = acceptanceCriteria;
      this.validated = validated;
    }
  }
}
