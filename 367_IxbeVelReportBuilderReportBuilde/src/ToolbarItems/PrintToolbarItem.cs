/*
 * Adds a Print button to the toolbar only; it implements no menu interface and registers just as a
 * toolbar item. The button prints straight through the view model's DirectPrint, with no preview
 * dialog. The print condition it passes is always null, as set in the constructor. Title and
 * Category text come from this class's resources.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
	[GenerateLangText("Title", "Print")]
	[GenerateLangText("Category", "File")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	public class PrintToolbarItem : IReportBuilderToolbarButton
	{
		private readonly IPrintPreviewViewModel _viewModel;
		private readonly PrintConditions _printCondition;

		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Same sort value as the menu print and print preview items.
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
		public PrintToolbarItem(IPrintPreviewViewModel viewModel)
		{
			_viewModel = viewModel;
			Command = new DelegateCommand(Print);
			_printCondition = null;
		}
		private void Print()
		{
			// The menu Print entry calls Print on the same view model, while this button uses
			// DirectPrint.
			_viewModel.DirectPrint(_printCondition);
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string Title()
			{
				var result = _rm.GetString( "Title" );
				// A missing resource key surfaces as InvalidOperationException whenever Title is
				// read, not when the item is constructed.
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Title");
				return result;

			}
			public static string Category()
			{
				var result = _rm.GetString( "Category" );
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Category");
				return result;

			}
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.PrintToolbarItem", typeof(PrintToolbarItem).Assembly );
		}
	}
}
