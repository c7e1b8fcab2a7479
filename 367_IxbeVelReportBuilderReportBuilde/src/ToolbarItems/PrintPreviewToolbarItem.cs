/*
 * Offers a Print Preview entry on both the toolbar and the menu. Its command first asks the
 * injected view model to prepare a preview, then shows that same view model as a dialog through
 * the dialog service. PreparePreview returns before ShowDialog is called, so the dialog never
 * opens ahead of preparation. The conditions handed to the preview are null, as the constructor
 * sets them and nothing changes them.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
	[GenerateLangText("Title", "Print Preview")]
	[GenerateLangText("Category", "File")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	[RegisterType(typeof(IReportBuilderMenuItem))]
	public class PrintPreviewToolbarItem : IReportBuilderToolbarButton, IReportBuilderMenuItem
	{
		private readonly IDialogService _dialogService;
		private readonly IPrintPreviewViewModel _viewModel;
		private readonly PrintConditions _printConditions;

		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Shares sort value 8 with both print items.
			get { return 8; }
		}
		public ICommand Command { get; private set; }
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			// The small and large icons point to the same image resource in this assembly.
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Preview.png"; }
		}
		public string LargeIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Preview.png"; }
		}
		public ObservableCollection<IMenuItem> MenuItems
		{
			get { return null; }
		}

		public PrintPreviewToolbarItem( IDialogService dialogService, IPrintPreviewViewModel viewModel)
		{
			_dialogService = dialogService;
			_viewModel = viewModel;
			Command = new DelegateCommand(PrintPreview);
			_printConditions = null;
		}

		private void PrintPreview()
		{
			_viewModel.PreparePreview( _printConditions );
			// The cast requires the injected view model to also implement IDialogViewModel.
			// Otherwise an InvalidCastException is thrown here, after PreparePreview has already
			// run.
			_dialogService.ShowDialog((IDialogViewModel)_viewModel);
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string Title()
			{
				var result = _rm.GetString( "Title" );
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Title");
				return result;

			}
			public static string Category()
			{
				var result = _rm.GetString( "Category" );
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Category");
				return result;

			}
			/// <summary>
			/// The base name is this class's full name, so the resources must be embedded under
			/// that name in the same assembly.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.PrintPreviewToolbarItem", typeof(PrintPreviewToolbarItem).Assembly );
		}
	}
}
