/*
 * Code Contracts class linked to IAboutBoxViewModel through ContractClassFor. Because it is
 * abstract it can never be instantiated, and each explicit member returns only a default value
 * such as false, null or 0, without declaring any precondition or postcondition.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.AboutBox
{
	[ContractClassFor(typeof (IAboutBoxViewModel))]
	internal abstract class IAboutBoxViewModelContract : IAboutBoxViewModel
	{
		
		#region -- IDialogViewModel Implementation --
		bool IDialogViewModel.CanResize
		{
			get { return false; }
		}

		bool IDialogViewModel.CanWindowClose()
		{
			return false;
		}

		/// <summary>
		/// Empty body: no condition is declared for the delegate argument.
		/// </summary>
		void IDialogViewModel.RegisterWindowCloseDelegate(Action windowCloseDelegate)
		{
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

		string IDialogViewModel.Title
		{
			get { return null; }
		}
		#endregion
	}
}
