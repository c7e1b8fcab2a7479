using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    /// <summary>A abstract base class for report page models.</summary>
    internal abstract class ReportPageModelBase
    {
        /// <summary>
        /// Gets and Sets the Id of the page.
        /// </summary>
        /// <value>
        /// The Id of the page.
        /// </value>
        public virtual ReportPageId Id { get; private set; }

        /// <summary>
        /// Gets the page width.
        /// </summary>
        public virtual double Width { get; private set; }

        /// <summary>
        /// Gets the page height.
        /// </summary>
        public virtual double Height { get; private set; }

        /// <summary>
        /// Gets the left page margin.
        /// </summary>
        public virtual double MarginLeft { get; private set; }

        /// <summary>
        /// Gets the right page margin.
        /// </summary>
        public virtual double MarginRight { get; private set; }

        /// <summary>
        /// Gets the bottom page margin.
        /// </summary>
        public virtual double MarginBottom { get; private set; }

        /// <summary>
        /// Gets the top page margin.
        /// </summary>
        public virtual double MarginTop { get; private set; }

        /// <summary>
        /// Gets the elements in the ordered list.
        /// </summary>
        /// <value>
        /// The read only collection of <see cref="IReportElementModel"/>
        /// </value>
        public virtual ReadOnlyCollection<IReportElementModel> Elements { get { return _elements.OfType<IReportElementModel>().ToList().AsReadOnly(); } }

        /// <summary>
        /// The ordered element list.
        /// </summary>
        private readonly List<IReportElementModelInternal> _elements = new List<IReportElementModelInternal>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPageModelBase"/> class.
        /// </summary>
        /// <param name="id">The id for the new ReportPage.</param>
        /// <param name="width">Page width.</param>
        /// <param name="height">Page height.</param>
        /// <param name="marginTop">Top margin.</param>
        /// <param name="marginBottom">Bottom margin.</param>
        /// <param name="marginLeft">Left margin.</param>
        /// <param name="marginRight">Right margin.</param>
        public ReportPageModelBase(ReportPageId id, double width, double height, double marginTop, double marginBottom, double marginLeft, double marginRight)
        {
            Id = id;
            Width = width;
            Height = height;
            MarginTop = marginTop;
            MarginBottom = marginBottom;
            MarginLeft = marginLeft;
            MarginRight = marginRight;
        }

        /// <summary>
        /// Internally used method to get the contained element by id.
        /// </summary>
        /// <param name="elementId">The internal id of the element to get.</param>
        /// <returns>The element with the same ID as supplied.</returns>
        protected IReportElementModel WrappedGetElement(ReportElementId elementId)
        {
            // Single throws when the id is missing or appears more than once, unlike
            // TryGetElementInternal.
            return _elements.Single(x => x.Id == elementId);
        }

        internal void Add(IReportElementModelInternal element)
        {
            // No duplicate check is made, so adding the same element twice puts it in the list
            // twice.
            _elements.Add(element);
        }

        internal void Remove(IReportElementModelInternal element)
        {
            // Removes only the first occurrence. An element that is not in the list is ignored.
            _elements.Remove(element);
        }

        internal void SetPageSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The parameter order here is left, top, right, bottom, which differs from the
        /// constructor's top, bottom, left, right.
        /// </summary>
        internal void SetPageMargin(double left, double top, double right, double bottom)
        {
            MarginLeft = left;
            MarginTop = top;
            MarginRight = right;
            MarginBottom = bottom;
        }

        internal bool TryGetElementInternal(ReportElementId elementId, out IReportElementModelInternal elementModel)
        {
            // Returns the first match, or null and false when the id is missing.
            elementModel = _elements.FirstOrDefault(x => x.Id == elementId);
            return elementModel != null;
        }

        internal IEnumerable<IReportElementModelInternal> GetElementsInternal()
        {
            // The live list is returned, not a copy. Changing the page while enumerating it
            // throws.
            return _elements; //Should almost never need to return a copy, so we will keep it faster by default, but keep this in mind if we see odd errors.
        }

        internal IReportElementModelInternal GetElementInternal(ReportElementId elementId)
        {
            return _elements.Single(x => x.Id == elementId);
        }

        internal void ClearElements()
        {
            _elements.Clear();
        }

        internal void ReorderElements(IEnumerable<ReportElementId> newElementOrder)
        {
            // The snapshot lets each id be looked up no matter how far the live list has already
            // been shuffled.
            var currentElements = _elements.ToList();
            int targetIndex = 0;
            foreach (var elementId in newElementOrder)
            {
                // First throws if an id is not on the page. Elements that are left out of the list
                // keep their relative order after the listed ones. Example: [A, B, C] reordered
                // with [C, A] gives [C, A, B].
                var element = currentElements.First(x => x.Id == elementId);
                _elements.Remove(element);
                _elements.Insert(targetIndex++, element);
            }
        }
    }
}
