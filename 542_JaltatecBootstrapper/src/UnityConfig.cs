using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Unity;
using Unity.Injection;
using Jaltatec.Bootstrapper.Configuration;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// The bootstrapper's registrations: the bootstrapper application itself stands behind the
    /// engine, application data and event interfaces; dialogs and file access get their
    /// implementations. Custom actions come from customactions.unity.config.
    /// </summary>
    public static class UnityConfig
    {
        public static IUnityContainer SetupContainer(IUnityContainer container)
        {
            container.RegisterType<ZalriVioBA>(new InjectionProperty(nameof(ZalriVioBA.ConfigFileAccess)));
            container.RegisterType<IInstallerEngine, ZalriVioBA>();
            container.RegisterType<IApplicationDataProvider, ZalriVioBA>();
            container.RegisterType<IBootstrapperEvents, ZalriVioBA>();
            container.RegisterType<ILog, BootstrapperLog>();
            container.RegisterType<IConfigFileAccess, ConfigFileAccess>();
            container.RegisterType<IFileHelper, FileHelper>();
            container.RegisterType<IFolderDialogService, FolderDialogService>();
            container.RegisterType(typeof(IFileDialogSerivce<>), typeof(FileDialogSerivceImpl<>));
            container.RegisterType(typeof(IDialog<,>), typeof(DialogImpl<,>));
            // One set of custom actions, so the startup actions run once.
            container.RegisterSingleton<BootStrapperCustomActions>();

            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));
            return container;
        }

        /// <summary>
        /// The service locator over the container, for code that cannot take its dependencies in a
        /// constructor (value converters made by XAML).
        /// </summary>
        private sealed class UnityServiceLocator : ServiceLocatorImplBase
        {
            private readonly IUnityContainer _container;

            public UnityServiceLocator(IUnityContainer container)
            {
                _container = container;
            }

            protected override object DoGetInstance(Type serviceType, string key)
            {
                return _container.Resolve(serviceType, key);
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                return _container.ResolveAll(serviceType);
            }
        }
    }
}
