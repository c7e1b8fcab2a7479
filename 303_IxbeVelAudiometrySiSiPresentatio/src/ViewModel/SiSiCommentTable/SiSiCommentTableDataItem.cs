/*
 * Holds one row of the SISI comment table: an ear initial and that ear's comment text, both set
 * once by the constructor.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiCommentTable
{
    public class SiSiCommentTableDataItem : ViewModelBase
    {
        public string EarInitial { get; private set; }

        public string Comment { get; private set; }


        public SiSiCommentTableDataItem(string earInitial, string comment)
        {
            EarInitial = earInitial;
            Comment = comment;
        }
    }
}
