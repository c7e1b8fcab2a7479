/*
 * Represents a package whose detect, plan and execute steps are carried out by this class itself.
 * Each step raises events built from the bootstrapper's DetectPackage, PlanPackage and
 * ExecutePackage argument types. Detect and Plan query Windows Installer for the product with
 * ProductCode. Plan also evaluates InstallCondition through the application data provider. Execute
 * passes the install to InstallProcessHelper. Clone builds a copy that shares the same services.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Microsoft.Deployment.WindowsInstaller;
using CommonServiceLocator;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Jaltatec.Bootstrapper.Configuration;

namespace Jaltatec.Bootstrapper.Mainview
{
    public class ReferencedPackageVM : PackageVM, ICloneable
    {



        protected readonly IApplicationDataProvider _applicationDataProvider;
        /// <summary>
        /// Created on first use by Detect or Plan and then reused, so a ProductCode changed
        /// afterwards is not picked up.
        /// </summary>
        private ProductInstallation _productInstallation;
        private readonly InstallProcessHelper _installProcessHelper;
        private IFileHelper _fileHelper;
        private PostinstallActionViewModelFactroy _postinstallActionViewModelFactroy;
        private IEnumerable<PropertyBaseVM> _properties;

        public ReferencedPackageVM(IEnumerable<PropertyBaseVM> properties, IFileHelper fileHelper, PostinstallActionViewModelFactroy postinstallActionViewModelFactroy, IApplicationDataProvider applicationDataProvider, InstallProcessHelper installProcessHelper)
            : base(properties, fileHelper, postinstallActionViewModelFactroy)
        {
            _applicationDataProvider = applicationDataProvider;
            _installProcessHelper = installProcessHelper;
            _fileHelper = fileHelper;
            _postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;

            _properties = properties;
        }


        /// <summary>
        /// The base copy constructor copies state from clone, and the services are taken from the
        /// arguments.
        /// </summary>
        protected ReferencedPackageVM(ReferencedPackageVM clone, IFileHelper fileHelper, PostinstallActionViewModelFactroy postinstallActionViewModelFactroy, IApplicationDataProvider applicationDataProvider, InstallProcessHelper installProcessHelper) : base(clone, fileHelper, postinstallActionViewModelFactroy)
        {
            _applicationDataProvider = applicationDataProvider;
            _installProcessHelper = installProcessHelper;
            _fileHelper = fileHelper;
            _postinstallActionViewModelFactroy = postinstallActionViewModelFactroy;
        }

        public event EventHandler<DetectPackageBeginEventArgs> DetectPackageBegin;

        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;

        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;


        public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;

        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;

        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;

       


        public void Detect()
        {
            
            var installed = false;
            _productInstallation = _productInstallation ?? new ProductInstallation(ProductCode);

            // Begin is raised before the installed state is read. Complete then reports status 0
            // with Present or Absent, depending on IsInstalled.
            DetectPackageBegin?.Invoke(this, new DetectPackageBeginEventArgs(PackageId));


            installed = _productInstallation.IsInstalled ? true : false;
            DetectPackageComplete?.Invoke(this, new DetectPackageCompleteEventArgs(PackageId, 0, installed?PackageState.Present:PackageState.Absent ));
        }




        public void Plan()
        {
            _productInstallation = _productInstallation ?? new ProductInstallation(ProductCode);



            // The requested state is Present when the condition evaluates true and None otherwise.
            // The complete event reports it alongside the current installed state, with
            // ActionState.Install as the execute action and None as the rollback action.
            var state = _applicationDataProvider.EvaluateCondition(InstallCondition) ? RequestState.Present : RequestState.None;

            PlanPackageBegin?.Invoke(this, new PlanPackageBeginEventArgs(PackageId, state));

            PlanPackageComplete?.Invoke(this,
                new PlanPackageCompleteEventArgs(PackageId, 0, _productInstallation.IsInstalled ? PackageState.Present : PackageState.Absent,
                    state, ActionState.Install, ActionState.None));
        }


        public void Execute(string sourceFolder)
        {
            ExecutePackageBegin?.Invoke(this, new ExecutePackageBeginEventArgs(PackageId, true));

            var success = false;
            // InstallProduct returns whether a restart is needed and reports success through the
            // out parameter. Failure is reported as status -1 and as recommendation -1
            // (Result.Error), which OnExecutePackageComplete in MainViewModel reads.
            var isRestartNeeded = _installProcessHelper.InstallProduct(this, sourceFolder, out success);

            // Example: a successful install that needs a reboot reports status 0 and
            // ApplyRestart.RestartRequired. A failure reports -1 for both status and
            // recommendation, whatever the restart value.
            ExecutePackageComplete?.Invoke(this, new ExecutePackageCompleteEventArgs(PackageId, success ? 0 : -1, isRestartNeeded?ApplyRestart.RestartRequired:ApplyRestart.None, success ? 0 : -1));
        }

        public override object Clone()
        {
            // The current instance goes to the copy constructor together with this instance's
            // service references, so the copy shares them.
            return new ReferencedPackageVM(this, _fileHelper, _postinstallActionViewModelFactroy, _applicationDataProvider, _installProcessHelper);
        }
    }
}
