using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.AboutBox
{
	[RegisterType(typeof (IAboutBoxViewModel))]
	[RegisterResource(@"ViewModel\AboutBox\Resources.xaml")]
	[GenerateLangText("ApplicationTitle", "ZalriVio REPORTS")]
	[GenerateLangText("DialogTitle", "About ZalriVio REPORTS")]
	[GenerateLangText("CopyrightTitle", "Copyright (C) 2018, Example Hearing Systems")]
	[GenerateLangText("CopyrightDescription",
		"ZalriVio REPORTS is Copyright (C) 2018 Example Hearing Systems. All rights reserved. ZalriVio REPORTS and ZalriVio logo are trademarks of Example Hearing Systems."
		)]
	public class AboutBoxViewModel : IAboutBoxViewModel
	{
		#region -- Private Variables --
		private readonly IApplicationInformationRepository _repository;
		/// <summary>
		/// Null until RegisterWindowCloseDelegate is called; OKCommandExecute checks for that
		/// before invoking it.
		/// </summary>
		private Action _windowCloseDelegate;
		#endregion

		#region -- Public Properties --

        /// <summary>
        /// Together with the sizes below, where the initial and minimum values are both 500 wide by
        /// 250 high, the window size is fixed.
        /// </summary>
        public bool CanResize
        {
            get { return false; }
        }

        public string IconUri
        {
            get { return "pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/OTODocsIcon.ico"; }
        }

        public string Title
		{
			get { return Lang.DialogTitle(); }
		}

        public BitmapImage ApplicationIconUri
        {
            // Each read of this property builds a new BitmapImage from the pack URI, so callers do
            // not share one instance.
            get { return new BitmapImage(new Uri(@"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/OTODocsIcon.ico")); }
        }

        public string CeIconUri
        {
            get { return @"pack://application:,,,/IxbeVel.ReportBuilder.ReportBuilder;component/Resources/ce40.png"; }
        }

		

        public string ApplicationTitle
		{
			get { return Lang.ApplicationTitle(); }
		}
		
		

        public double InitialHeight
        {
            get { return 250; }
        }

        public double InitialWidth
        {
            get { return 500; }
        }

        public double MinHeight
        {
            get { return 250; }
        }

        public double MinWidth
        {
            get { return 500; }
        }

        public string CopyrightTitle
		{
			get { return Lang.CopyrightTitle(); }
		}

		public string CopyrightDescription
		{
			get { return Lang.CopyrightDescription(); }
		}

		/// <summary>
		/// Assigned only in the constructor, so it keeps the version read at construction time.
		/// </summary>
		public string VersionNumber { get; private set; }

        public ICommand OKCommand
        {
            get; private set; 
        }

	    #endregion -- Public Properties --

	#region -- Constructor --

	public AboutBoxViewModel(IApplicationInformationRepository repository)
	{
		_repository = repository;
		// Reads the application information for UniqueId once and keeps only its Version.
		VersionNumber = _repository.GetApplicationInformation(ApplicationInformationId.UniqueId).Version;

        // Built with only an execute action, unlike the toolbar commands, which also pass an
        // enabled-check.
        OKCommand = new DelegateCommand(OKCommandExecute);
	}
	#endregion

        #region -- IDialogViewModel Implementation --

        public bool CanWindowClose()
        {
            // Closing is always allowed; no state is checked.
            return true;
        }

        public void RegisterWindowCloseDelegate(Action windowCloseDelegate)
        {
            // A later registration replaces the earlier one, and only the most recent delegate is
            // invoked.
            _windowCloseDelegate = windowCloseDelegate;
        }

        #endregion

        #region Private Methods

        private void OKCommandExecute()
        {
            // Pressing OK before any delegate has been registered does nothing.
            if (_windowCloseDelegate != null)
                _windowCloseDelegate();
        }


        #endregion

		[ExcludeFromCodeCoverage]
		private static class Lang {

			/// <summary>
			/// Reads strings from the resource set named after this view model in its own assembly,
			/// for the current UI culture.
			/// </summary>
			private static System.Resources.ResourceManager _rm =
				 new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ViewModel.AboutBox.AboutBoxViewModel", typeof(AboutBoxViewModel).Assembly);

			/// <summary>
			/// Localized string: ZalriVio REPORTS
			/// </summary>
			public static string ApplicationTitle() {
			string result = _rm.GetString("ApplicationTitle");
			// GetString gives null for a missing key; that case is turned into an exception here
			// and in each method below.
			if (result == null) throw new InvalidOperationException("Could not find string resource with key: ApplicationTitle");
			return result;
		}
			
		/// <summary>
		/// Localized string: About ZalriVio REPORTS
		/// </summary>
		public static string DialogTitle() {
			string result = _rm.GetString("DialogTitle");
			if (result == null) throw new InvalidOperationException("Could not find string resource with key: DialogTitle");
			return result;
		}
			
		/// <summary>
		/// Localized string: Copyright (C) 2018, Example Hearing Systems
		/// </summary>
		public static string CopyrightTitle() {
			string result = _rm.GetString("CopyrightTitle");
			if (result == null) throw new InvalidOperationException("Could not find string resource with key: CopyrightTitle");
			return result;
		}
			
		/// <summary>
		/// Localized string: ZalriVio REPORTS is Copyright (C) 2018 Example Hearing Systems. All rights reserved. ZalriVio REPORTS and ZalriVio logo are trademarks of Example Hearing Systems.
		/// </summary>
		public static string CopyrightDescription() {
			string result = _rm.GetString("CopyrightDescription");
			if (result == null) throw new InvalidOperationException("Could not find string resource with key: CopyrightDescription");
			return result;
		}
	}
}
   }
