/*
 * Shows the version in the About box: for network-deployed installs the deployment's current
 * version under a publish label, otherwise the executing assembly's version under a plain label,
 * plus a fixed publisher label; OK closes it.
 */
namespace NorvoVex.View
{
    using System.Windows;
    using System.Reflection;
    using System.Deployment.Application;
    using System;
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            Assembly asm = Assembly.GetExecutingAssembly();

            // Deployment info exists only for network-deployed installs, so other installs fall
            // back to the assembly version.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                lblVerVal.Content = ad.CurrentVersion.ToString();
                lblPubVer.Content =  "Publish Version:";
            }
            else
            {
                lblVerVal.Content = asm.GetName().Version.ToString();
                lblPubVer.Content = "Version:";
            }

            lblPubVal.Content = "Jaltatec";

        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
