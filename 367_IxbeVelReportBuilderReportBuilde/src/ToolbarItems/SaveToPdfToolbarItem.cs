/*
 * Provides a Save to PDF button on the toolbar only. Its command hands the print preview view
 * model to the PDF exporter and then switches that same view model back to design mode. Labels and
 * icon come from this assembly's resources.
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
	[GenerateLangText("Title", "Save to PDF")]
	[GenerateLangText("Category", "File")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	public class SaveToPdfToolbarItem : IReportBuilderToolbarButton
	{
		private readonly IPdfExporter _pdfExporter;
		private readonly IPrintPreviewViewModel _printPreviewViewModel;

		public ICommand Command { get; private set; }
		public string Title
		{
			get { return Lang.Title(); }
		}
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			// The same image is used for the small and large icons.
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/PDF-Export.png"; }
		}
		public string LargeIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/PDF-Export.png"; }
		}
		public int SortOrder
		{
			// Sort value 9, after the print entries at 8.
			get { return 9; }
		}

		public SaveToPdfToolbarItem( IPdfExporter pdfExporter, IPrintPreviewViewModel printPreviewViewModel)
		{
			_pdfExporter = pdfExporter;
			_printPreviewViewModel = printPreviewViewModel;
			Command = new DelegateCommand(PrintToPdf);
		}

		private void PrintToPdf()
		{
			_pdfExporter.SaveAsPdf( _printPreviewViewModel );
			// Runs only after SaveAsPdf returns normally. If the export throws, this line is
			// skipped and the view model is left as the export left it.
			_printPreviewViewModel.SetDesignMode();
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
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.SaveToPdfToolbarItem", typeof(SaveToPdfToolbarItem).Assembly );
		}
	}
}
