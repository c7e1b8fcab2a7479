/*
 * Mutable model of one report element: its type, position, optional size, rotation, margin, edge
 * values and an ordered list of child elements. Each mutator assigns the passed values directly
 * without validation, so bounds and consistency are left to the caller. Children are exposed as
 * IReportElementModel but added through IReportElementModelInternal, and their order can be
 * rearranged by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public class ReportElementModel : IReportElementModel, IReportElementModelInternal
    {
        /// <summary>
        /// Elements returns this same list, not a copy. Enumerating it while AddElement,
        /// RemoveElement or ReorderElements runs therefore throws InvalidOperationException.
        /// </summary>
        private List<IReportElementModel> _elements = new List<IReportElementModel>();

        public ReportElementId Id { get; private set; }
        public bool IsMultiPageElement { get; private set; }
        public string ElementType { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double? Width { get; private set; }
        public double? Height { get; private set; }
        public double Angle { get; private set; }
        public Thickness Margin { get; private set; }
        public bool IsLayoutElement { get; private set; }
        public double Left { get; private set; }
        public double Top{ get; private set; }
        public double Right { get; private set; }
        public double Bottom { get; private set; }
        public IEnumerable<IReportElementModel> Elements { get { return _elements; } }


        public ReportElementModel(ReportElementId id, string elementType, double x, double y, bool isLayoutElement, bool isMultiPageElement = false)
        {
            
            Id              = id;
            ElementType     = elementType;
            IsLayoutElement = isLayoutElement;
            IsMultiPageElement = isMultiPageElement;

            X               = x;
            Y               = y;
            // Size starts unset (null) and the angle at 0. Only Resize assigns Width and Height
            // afterwards.
            Width           = null;
            Height          = null;
            Angle           = 0;
            Margin          = new Thickness(0);
            
        }


        public void Move(double x, double y)
        {
            X               = x;
            Y               = y;
        }


        /// <summary>
        /// Resize also repositions the element, because X and Y are replaced together with the
        /// size.
        /// </summary>
        public void Resize(double x, double y, double? width, double? height)
        {
            X               = x;
            Y               = y;
            Width           = width;
            Height          = height;
        }


        public void Rotate(double angle)
        {
            Angle           = angle;
        }


        public void SetMargin(Thickness margin)
        {
            Margin          = margin;
        }


        public void AddElement(IReportElementModelInternal element)
        {
            // The cast throws InvalidCastException if the object does not also implement
            // IReportElementModel. Duplicates are not checked, so the same element can be added
            // twice.
            _elements.Add((IReportElementModel)element);
        }


        public void RemoveElement(ReportElementId elementId)
        {
            // Only the first child whose Id matches by the == operator is removed; an unknown id
            // is ignored.
            var element = _elements.FirstOrDefault(x => x.Id == elementId);
            if (element != null)
            {
                _elements.Remove(element);
            }
        }


        public void ReorderElements(IEnumerable<ReportElementId> orderOfElements)
        {
            // The snapshot keeps lookups by id working while _elements itself is being modified in
            // the loop.
            var cachedElements = _elements.ToList();

            var index = 0;
            foreach (var elementId in orderOfElements)
            {
                // Listed ids move to the front in the given order, and unlisted children keep
                // their relative order after them. For example, children A, B, C, D with order [C,
                // A] become C, A, B, D. An id that is not among the children makes First throw. A
                // repeated id ends up at its last listed position.
                var element = cachedElements.First(x => x.Id == elementId);
                _elements.Remove(element);
                _elements.Insert(index++, element);
            }
        }


        /// <summary>
        /// Edges are stored separately from X, Y, Width and Height, and nothing here keeps the two
        /// sets consistent.
        /// </summary>
        public void UpdateEdges(double left, double top, double right, double bottom)
        {
            Left            = left;
            Top             = top;
            Right           = right;
            Bottom          = bottom;
        }
    }
}
