/*
 * Wraps the shared Save As template command in a File entry shown on the toolbar and in the menu.
 * The constructor takes SaveAsCommand from the injected template commands, and this class adds no
 * save logic around it. Whether the entry is enabled and what it does on click are both decided by
 * that command. Labels come from resources named after this class and are read on each property
 * access.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Input;
using Jalvetro.Framework.ClientShell.Interface.Ribbon;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilder.Storage;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems
{
	[GenerateLangText("Title", "Save As")]
	[GenerateLangText("Category", "File")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	[RegisterType(typeof(IReportBuilderMenuItem))]
	public class SaveAsReportTemplateMenuItem : IReportBuilderToolbarButton, IReportBuilderMenuItem
	{
		private readonly IReportTemplateCommands _reportTemplateCommands;
		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Sorts after Open (2) and Save (3).
			get { return 4; }
		}
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/SaveAs.png"; }
		}
		public string LargeIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/SaveAs.png"; }
		}
		public ICommand Command { get; private set; }

		public SaveAsReportTemplateMenuItem( IReportTemplateCommands reportTemplateCommands )
		{
			_reportTemplateCommands = reportTemplateCommands;
			// Read once at construction; if SaveAsCommand on the commands object is replaced
			// later, this item stays bound to the earlier instance.
			Command = _reportTemplateCommands.SaveAsCommand;
		}
		public ObservableCollection<IMenuItem> MenuItems
		{
			// Null, so this entry supplies no child menu items.
			get { return null; }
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
			/// Missing Title or Category resources throw InvalidOperationException when those
			/// properties are read.
			/// </summary>
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.SaveAsReportTemplateMenuItem", typeof(SaveAsReportTemplateMenuItem).Assembly );
		}
	}
}
