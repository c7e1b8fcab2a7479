/*
 * Code Contracts companion for IPrintPreviewViewModel, bound to it by ContractClassFor. Each
 * member of that interface and of the dialog interfaces it extends is implemented explicitly and
 * returns its type's default: null for strings and streams, 0.0 for sizes, false for bools,
 * Guid.Empty for ids. No member states a precondition or postcondition, and the setters and void
 * methods have empty bodies.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    [ContractClassFor(typeof(IPrintPreviewViewModel))]
    internal abstract class IPrintPreviewViewModelContract : IPrintPreviewViewModel
    {
        string IPrintPreviewViewModel.DocumentTitle
        {
            get { return default(string); }
        }

        void IPrintPreviewViewModel.Print(PrintConditions preliminary)
        {
        }

        void IPrintPreviewViewModel.DirectPrint(PrintConditions preliminary)
        {
        }

        void IPrintPreviewViewModel.PreparePreview(PrintConditions preliminary)
        {
        }

        /// <summary>
        /// default(MemoryStream) is null, so no XPS stream is produced here.
        /// </summary>
        MemoryStream IPrintPreviewViewModel.GetReportAsXps(PrintConditions preliminary)
        {
            return default(MemoryStream);
        }

        void IPrintPreviewViewModel.SetDesignMode()
        {
        }

        string IDialogViewModel.Title
        {
            get { return default(string); }
        }

        string IDialogViewModel.IconUri
        {
            get { return default(string); }
        }

        double IDialogViewModel.MinWidth
        {
            get
            {
                return 0.0;
            }
        }

        double IDialogViewModel.MinHeight
        {
            get
            {
                return 0.0;
            }
        }

        double IDialogViewModel.InitialWidth
        {
            get
            {
                return 0.0;
            }
        }

        double IDialogViewModel.InitialHeight
        {
            get
            {
                return 0.0;
            }
        }

        bool IDialogViewModel.CanResize
        {
            get
            {
                return default(bool);
            }
        }

        /// <summary>
        /// IModelessDialogViewModel.UniqueId is get-only, while IPrintPreviewViewModel redeclares
        /// it with new and a setter; they are separate members, so each needs its own explicit
        /// implementation.
        /// </summary>
        Guid IModelessDialogViewModel.UniqueId
        {
            get
            {
               return default(Guid);
            }
        }

        Guid IPrintPreviewViewModel.UniqueId
        {
            get
            {
                return default(Guid);
            }
            set
            {
            }
        }

        /// <summary>
        /// Same split as UniqueId: the base SubId is get-only, and the redeclared one is readable
        /// and writable.
        /// </summary>
        string IModelessDialogViewModel.SubId
        {
            get
            {
                return default(string);
            }
        }

        string IPrintPreviewViewModel.SubId
        {
            get
            {
                return default(string);
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns false, the bool default, as CanResize does.
        /// </summary>
        bool IDialogViewModel.CanWindowClose()
        {
            return default(bool);
        }

        void IDialogViewModel.RegisterWindowCloseDelegate(Action windowCloseDelegate)
        {
        }

        void IModelessDialogViewModel.WindowClosed()
        {
        }

        /// <summary>
        /// Empty body; neither the action nor its argument is kept.
        /// </summary>
        void IModelessDialogViewModel.RegisterWindowIsClosedDelegate(Action<object> windowIsClosedAction, object argument)
        {
        }
    }
}
