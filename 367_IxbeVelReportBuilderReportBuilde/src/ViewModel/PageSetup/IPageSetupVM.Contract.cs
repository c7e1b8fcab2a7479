/*
 * Gives every member of IPageSetupVM, including those inherited from IDialogViewModel, an explicit
 * implementation that does nothing. Getters return false, zero or null, and setters and void
 * methods have empty bodies. Being abstract, the class cannot be instantiated itself, and its
 * explicit members can be reached only through an interface reference.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    using Jalvetro.Framework.DialogService.Interface;

    internal abstract class IPageSetupVMContract : IPageSetupVM
    {
        bool IPageSetupVM.AutoSaveMode
        {
            get
            {
                return false;
            }

            set
            {
                
            }
        }

        void IPageSetupVM.UpdateValuesFromModel()
        {

        }

        bool IDialogViewModel.CanResize
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false, the opposite of PageSetupVM, whose CanWindowClose always returns true.
        /// </summary>
        bool IDialogViewModel.CanWindowClose()
        {
            return false;
        }

        string IDialogViewModel.IconUri
        {
            get { return null; }
        }

        double IDialogViewModel.InitialHeight
        {
            get { return 0; }
        }

        double IDialogViewModel.InitialWidth
        {
            get { return 0; }
        }

        double IDialogViewModel.MinHeight
        {
            get { return 0; }
        }

        double IDialogViewModel.MinWidth
        {
            get { return 0; }
        }

        void IDialogViewModel.RegisterWindowCloseDelegate(System.Action windowCloseDelegate)
        {
            
        }

        string IDialogViewModel.Title
        {
            get { return null; }
        }
    }
}
