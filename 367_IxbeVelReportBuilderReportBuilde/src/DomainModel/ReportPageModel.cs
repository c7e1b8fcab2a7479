/*
 * Page model layered over ReportPageModelBase that adds a template-visibility flag and a
 * trailing-page marker. Its overrides of id, elements, size and margins all return the base values
 * unchanged. GetElement forwards to the base lookup.
 */
using System.Collections.ObjectModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    class ReportPageModel : ReportPageModelBase, IReportPageModel
    {
        /// <summary>
        /// Publicly settable and set to true in the constructor, so a new page shows the template
        /// unless changed.
        /// </summary>
        public bool   ShowReportPageTemplate { get; set; }
        public bool   IsTrailingPage { get; private set; }
        public override ReportPageId
                    Id { get { return base.Id; } }
        public override ReadOnlyCollection<IReportElementModel> 
                    Elements { get { return base.Elements; } }
        public override double
                    Width { get { return base.Width; } }
        public override double
                    Height { get { return base.Height; } }
        public override double
                    MarginLeft { get { return base.MarginLeft;} }
        public override double
                    MarginRight { get { return base.MarginRight; } }
        public override double
                    MarginBottom { get { return base.MarginBottom; } }
        public override double
                    MarginTop { get { return base.MarginTop; } }
        
        /// <summary>
        /// Margin arguments come in top, bottom, left, right order, not the left, top, right,
        /// bottom order of ReportPageMarginSetEvent.
        /// </summary>
        public ReportPageModel(ReportPageId id, double width, double height,double marginTop, double marginBottom, double marginLeft, double marginRight)
                    : base(id, width, height, marginTop, marginBottom, marginLeft, marginRight)
        
        {
            ShowReportPageTemplate = true;
        }

        /// <summary>
        /// Chains to the other constructor, so ShowReportPageTemplate is true here too.
        /// IsTrailingPage is false unless this overload sets it.
        /// </summary>
        public ReportPageModel(ReportPageId id, double width, double height, double marginTop, double marginBottom, double marginLeft, double marginRight,bool isTrailingPage) 
                    : this(id, width, height, marginTop, marginBottom, marginLeft, marginRight)
        {
            IsTrailingPage = isTrailingPage;
        }
        
        public IReportElementModel GetElement(ReportElementId elementId)
        {
            return WrappedGetElement(elementId);
        }
    }
}
