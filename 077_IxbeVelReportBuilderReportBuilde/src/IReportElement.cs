using System;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    /// <summary>
    /// Base contract for every report element placed on a template.
    /// </summary>
    public interface IReportElement
    {
        /// <summary>
        /// Identifies this instance. Events such as NewPageInsertedEvent and
        /// ContentChangedEventArgs refer to elements by this Guid.
        /// </summary>
        Guid InstanceId { get; }
    
        /// <summary>
        /// Receives the stored settings once. Later edits arrive through SettingsUpdated.
        /// </summary>
        void Initialize(ReportElementSettingsVO settings);

        void SettingsUpdated(ReportElementSettingsVO settings);

        /// <summary>
        /// Lower bounds on the element's size, in the same units as OriginalWidth and
        /// OriginalHeight.
        /// </summary>
        double MinWidth{ get; }
        double MinHeight { get; }
        double OriginalWidth { get; }
        double OriginalHeight { get; }
        /// <summary>
        /// DisplayName is used for displaying the Report element in user interfaces.
        /// When a new Report element is dragged to a report template, new Report element
        /// gets the name saved in DisplayName.
        /// in cases where returning an empty string is ok (eg. inline Report element),
        /// you should return empty string.
        /// </summary>
        string DisplayName { get; }

    }
}
