using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Common.ApplicationConfiguration.Interface
{
    ///<summary>The settings of the application that the user changes while working.</summary>
    public interface IApplicationConfiguration : IGlobalSingletonDependency
    {
        string DefaultTemplateLocation { get; }

        string LastLoadDataLocation { get; set; }

        string LastTemplateLocation { get; set; }

        List<string> QuickAccessToolBarItems { get; set; }

        ///<summary>Null when the user has set no page layout.</summary>
        PageSetup UserDefinedPageSetup { get; set; }

        ApplicationStartupModes StartupMode { get; set; }

        void SaveConfiguration();
    }

    ///<summary>The page layout the user chose for reports.</summary>
    public class PageSetup
    {
        public double TopMargin { get; set; }
        public double BottomMargin { get; set; }
        public double LeftMargin { get; set; }
        public double RightMargin { get; set; }
        public double PageHeight { get; set; }
        public double PageWidth { get; set; }
    }

    ///<summary>How the application was started.</summary>
    public enum ApplicationStartupModes
    {
    }
}
