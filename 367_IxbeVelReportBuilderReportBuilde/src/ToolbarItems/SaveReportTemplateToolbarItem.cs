/*
 * Binds the shared Save template command to a File entry on the toolbar and in the menu. The
 * constructor copies SaveCommand from the injected template commands, and the class adds nothing
 * around it. What Save does and when it is enabled are therefore decided by that command alone.
 * Title and Category are fetched from this class's resources each time they are read.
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
	[GenerateLangText("Title", "Save")]
	[GenerateLangText("Category", "File")]
	[RegisterType(typeof(IReportBuilderToolbarItem))]
	[RegisterType(typeof(IReportBuilderMenuItem))]
	public class SaveReportTemplateToolbarItem : IReportBuilderToolbarButton, IReportBuilderMenuItem
	{
		private readonly IReportTemplateCommands _reportTemplateCommands;
		public string Title
		{
			get { return Lang.Title(); }
		}
		public int SortOrder
		{
			// Sits between Open (2) and Save As (4).
			get { return 3; }
		}
		public string Category
		{
			get { return Lang.Category(); }
		}
		public string SmallIconUri
		{
			// Both icon URIs point to the same pack resource in this assembly.
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Save.png"; }
		}
		public string LargeIconUri
		{
			get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/Save.png"; }
		}

		public ObservableCollection<IMenuItem> MenuItems
		{
			// Always null: the item has no child menu items.
			get { return null; }
		}
		public ICommand Command { get; private set; }

		public SaveReportTemplateToolbarItem( IReportTemplateCommands reportTemplateCommands )
		{
			_reportTemplateCommands = reportTemplateCommands;
			// Taken once; the item keeps this instance even if the commands object later exposes a
			// different one.
			Command = _reportTemplateCommands.SaveCommand;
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
			private static ResourceManager _rm = new ResourceManager( "IxbeVel.ReportBuilder.ReportBuilder.ToolbarItems.SaveReportTemplateToolbarItem", typeof(SaveReportTemplateToolbarItem).Assembly );
		}
	}
}
