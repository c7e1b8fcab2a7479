/*
 * Puts a Print entry in the File category of the report builder menu only, since it implements and
 * registers just the menu item interface. The delegate command built in the constructor calls
 * Print on the injected print preview view model. It passes the stored conditions, which stay null
 * because nothing assigns them after construction. Labels are read from this class's resources on
 * each access.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
	[GenerateLangText("Title", "Print")]
	[GenerateLangText("Category", "File")]
	[RegisterType(typeof(IReportBuilderMenuItem))]
	public class PrintMenubarItem : IReportBuilderMenuItem
	{
		private readonly IPrintPreviewViewModel _viewModel;
		private readonly PrintConditions _printConditions;

		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Shares sort value 8 with the print preview and toolbar print items.
			get { return 8; }
		}
		public ICommand Command { get; private set; }
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Print.png"; }
		}
		public string LargeIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Print.png"; }
		}
		public ObservableCollection<IMenuItem> MenuItems
		{
			get { return null; }
		}
		public PrintMenubarItem(IPrintPreviewViewModel viewModel)
		{
			_viewModel = viewModel;
			Command = new DelegateCommand(Print);
			_printConditions = null;
		}
		private void Print()
		{
			// The toolbar print button calls DirectPrint on the same view model interface, but
			// this menu entry goes through Print.
			_viewModel.Print(_printConditions);
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string Title()
			{
				var result = _rm.GetString( "Title" );
				// The lookup repeats on every Title read, so a change of UI culture is picked up
				// on the next read.
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Title");
				return result;

			}
			public static string Category()
			{
				var result = _rm.GetString( "Category" );
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Category");
				return result;

			}
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.PrintMenubarItem", typeof(PrintMenubarItem).Assembly );
		}
	}
}
