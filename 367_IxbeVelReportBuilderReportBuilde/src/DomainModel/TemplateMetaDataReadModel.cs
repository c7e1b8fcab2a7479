/*
 * Read-side projection holding a report's title and description for binding. It keeps the report
 * id given at construction, and of the events it accepts only ReportMetaDataSetEvent changes its
 * state. Both values are stored and read through the base class by property name.
 */
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public class TemplateMetaDataReadModel : ViewModelBase, ITemplateMetaDataReadModel,
                                             IQueryModel<ReportMetaDataSetEvent>,
                                             IQueryModel<IReportModelDomainEvent>,
                                             IQueryModel<IEvent<ReportDocumentModelId>>
    {
        #region Private Fields

        private readonly ReportDocumentModelId _reportId;

        #endregion Private Fields

        #region Public Properties

        public string ReportTitle
        {
            get { return GetValue<string>("ReportTitle"); }
            // Private, so only processed events set the title; the key must match the getter's key
            // or the value could not be read back.
            private set { SetValue("ReportTitle", value); }
        }

        public string ReportDescription
        {
            get { return GetValue<string>("ReportDescription"); }
            private set { SetValue("ReportDescription", value); }
        }

        public ReportDocumentModelId Id
        {
            get { return _reportId; }
        }

        #endregion Public Properties

        public TemplateMetaDataReadModel(ReportDocumentModelId id)
        {
            _reportId = id;
        }
        #region Public Methods

        public void Reset()
        {
        }

        /// <summary>
        /// Like Reset and the generic event overload, this leaves the title and description
        /// untouched.
        /// </summary>
        public void Process(IReportModelDomainEvent ev)
        {
        }

        public void Process(ReportMetaDataSetEvent ev)
        {
            // Both values are overwritten, even with null, so the latest metadata event fully
            // replaces earlier ones.
            ReportTitle = ev.ReportTitle;
            ReportDescription = ev.ReportDescription;
        }

        public void Process(IEvent<ReportDocumentModelId> ev)
        {
        }

        #endregion Public Methods
    }
}
