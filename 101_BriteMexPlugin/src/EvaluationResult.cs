using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BriteMex.Plugin
{
    /// <summary>
    /// Plain settable holder. Nothing keeps AllRequirementsMet, IsCriteriaViolated and
    /// ViolatedCriteriaText consistent with each other. UserControls is null until assigned, and as
    /// WPF controls its items belong to the thread that created them.
    /// </summary>
    public class EvaluationResult
    {
        /// <summary>
        /// Gets or sets the header text.
        /// </summary>
        /// <value>The header text.</value>
        public string HeaderText { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [all requirements met].
        /// </summary>
        /// <value><c>true</c> if [all requirements met]; otherwise, <c>false</c>.</value>
        public bool AllRequirementsMet { get; set; }
        /// <summary>
        /// Gets or sets the evaluation data.
        /// </summary>
        /// <value>The evaluation data.</value>
        public object EvaluationData { get; set; }
        /// <summary>
        /// Gets or sets the user controls.
        /// </summary>
        /// <value>The user controls.</value>
        public List<UserControl> UserControls { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is comment required.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is comment required; otherwise, <c>false</c>.
        /// </value>
        public bool IsCommentRequired { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is criteria violated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is criteria violated; otherwise, <c>false</c>.
        /// </value>
        public bool IsCriteriaViolated { get; set; }
        /// <summary>
        /// Gets or sets the violated criteria text.
        /// </summary>
        /// <value>
        /// The violated criteria text.
        /// </value>
        public string ViolatedCriteriaText { get; set; }
        /// <summary>
        /// Gets or sets the progress indicator.
        /// </summary>
        /// <value>
        /// The progress indicator.
        /// </value>
        public IProgressIndicator ProgressIndicator { get; set; }
    }
}
