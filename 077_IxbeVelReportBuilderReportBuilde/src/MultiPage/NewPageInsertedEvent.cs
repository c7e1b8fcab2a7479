/*
 * Event object carrying an element Guid and a ShowHeader flag, both set once by the constructor.
 */
using System;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage
{
    public class NewPageInsertedEvent
    {
        public NewPageInsertedEvent(Guid elementId, bool showHeader)
        {
            ElementId = elementId;
            ShowHeader = showHeader;
        }

        public Guid ElementId{ get; private set; }

        public bool ShowHeader { get; private set; }
    }
}
