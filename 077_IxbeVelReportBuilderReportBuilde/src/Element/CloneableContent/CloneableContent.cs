/*
 * Event arguments and handler delegate for a content change, carrying the Guid of the parent and
 * the IsOverFlown flag; both are set in the constructor and cannot be changed from outside.
 */
using System;
using System.Windows;


namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent
{
    public delegate void ContentChangedEventHandler(object sender, ContentChangedEventArgs e);

    public class ContentChangedEventArgs : EventArgs
    {
        public ContentChangedEventArgs(Guid parentId, bool isOverFlown)
        {
            ParentId = parentId;
            IsOverFlown = isOverFlown;
        }

        public Guid ParentId { get; private set; }
        public bool IsOverFlown { get; private set; }
    }
}
