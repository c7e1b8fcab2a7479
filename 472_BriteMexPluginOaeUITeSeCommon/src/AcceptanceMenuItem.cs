using System.Windows.Controls;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// The acceptance criteria editor inside a TE measure button's context menu: the band table of
    /// TeAcceptanceCriteriaControl. The menu reads the criteria when the submenu closes; Validated is
    /// false while the table reports input errors.
    /// </summary>
    public class AcceptanceMenuItem : StackPanel
    {
        private readonly TeAcceptanceCriteriaControl acceptanceCriteriaControl = new TeAcceptanceCriteriaControl();

        public AcceptanceMenuItem()
        {
            this.Children.Add(this.acceptanceCriteriaControl);
        }

        public void Initialize(TeAcceptanceCriteria acceptanceCriteria)
        {
            this.acceptanceCriteriaControl.Initialize(acceptanceCriteria);
        }

        public TeAcceptanceCriteria AcceptanceCriteria
        {
            get { return this.acceptanceCriteriaControl.AcceptanceCriteria; }
        }

        public bool Validated
        {
            get { return this.acceptanceCriteriaControl.Errors == 0; }
        }
    }
}
