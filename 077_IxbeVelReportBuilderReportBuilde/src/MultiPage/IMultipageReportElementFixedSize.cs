namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage
{
    /// <summary>
    /// Multipage element whose height is computed from content for a given saved size.
    /// </summary>
    public interface IMultipageReportElementFixedSize : IMultipageReportElement
    {
        /// <summary>
        /// Updates the element actual height etc. Is a time consuming method and should
        /// only be called when the parent knows that calculating layout from content is a must.
        /// </summary>
		/// <param name="savedWidth">Width given in user selected resolution.</param>
		/// <param name="savedHeight">Height given in user selected resolution.</param>
        double UpdateLayout(double savedWidth, double savedHeight);
    }
}
