/*
 * Exposes the shared open-template command as a File entry that can appear both on the report
 * builder toolbar and in its menu. The constructor copies OpenCommand from the injected template
 * commands, so clicking this item runs that command and no logic of its own. Title and Category
 * text come from a resource set named after this class and are looked up on every read.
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
	[GenerateLangText("Title", "Open")]
	[GenerateLangText("Category", "File")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	[RegisterType(typeof(IReportBuilderMenuItem))]
	public class OpenReportTemplateToolbarItem : IReportBuilderToolbarButton, IReportBuilderMenuItem
	{
		private readonly IReportTemplateCommands _reportTemplateCommands;
		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Sort value 2, ahead of Save (3) and Save As (4) among the template items.
			get { return 2; }
		}
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/OpenFile.png"; }
		}
		public string LargeIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/OpenFile.png"; }
		}
		public ICommand Command { get; private set; }
		public ObservableCollection<IMenuItem> MenuItems
		{
			get { return null; }
		}

		public OpenReportTemplateToolbarItem( IReportTemplateCommands reportTemplateCommands )
		{
			_reportTemplateCommands = reportTemplateCommands;
			// The command is read once here, so if the commands object later exposes a different
			// OpenCommand, this item keeps the earlier instance.
			Command = _reportTemplateCommands.OpenCommand;
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string Title()
			{
				var result = _rm.GetString( "Title" );
				// ResourceManager.GetString uses the current UI culture and returns null when no
				// resource matches the key; that null is turned into an exception here instead of
				// showing an empty label.
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Title");
				return result;

			}
			public static string Category()
			{
				var result = _rm.GetString( "Category" );
				if ( result == null ) throw new InvalidOperationException("Could not find string resource with key: Category");
				return result;

			}
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.OpenReportTemplateToolbarItem", typeof(OpenReportTemplateToolbarItem).Assembly );
		}
	}
}
