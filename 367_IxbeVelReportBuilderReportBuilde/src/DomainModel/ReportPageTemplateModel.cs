/*
 * Page-template model layered over ReportPageModelBase. It has the same constructor shape as
 * ReportPageModel but no template flag or trailing-page marker, and its property overrides return
 * the base values unchanged.
 */
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    class ReportPageTemplateModel : ReportPageModelBase,IReportPageTemplateModel
    {
        public override ReportPageId
                    Id { get { return base.Id; } }
        public override ReadOnlyCollection<IReportElementModel> 
                    Elements { get { return base.Elements; } }
        public override double
                    Width { get { return base.Width; } }
        public override double
                    Height { get { return base.Height; } }
        public override double
                    MarginLeft { get { return base.MarginLeft; } }
        public override double
                    MarginRight { get { return base.MarginRight; } }
        public override double
                    MarginBottom { get { return base.MarginBottom; } }
        public override double
                    MarginTop { get { return base.MarginTop; } }


        /// <summary>
        /// Margins come in top, bottom, left, right order, the same as ReportPageModel.
        /// </summary>
        public ReportPageTemplateModel(ReportPageId id, double width, double height,double marginTop, double marginBottom, double marginLeft, double marginRight) 
                    : base(id, width, height, marginTop, marginBottom, marginLeft, marginRight)
        
        {

        }

        /// <summary>
        /// Lookup is delegated to the base class's WrappedGetElement, so the result for an unknown
        /// id is decided there.
        /// </summary>
        public IReportElementModel GetElement(ReportElementId elementId)
        {
            return WrappedGetElement(elementId);
        }
    }
}
