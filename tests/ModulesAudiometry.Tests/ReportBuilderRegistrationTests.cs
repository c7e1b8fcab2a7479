using System;
using System.Linq;
using System.Reflection;
using System.Text;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using IxbeVel.ReportBuilder.ReportBuilderApp;
using IxbeVel.Solnotia.GndFileStorage.ToolbarItem;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The report builder's parts (367, the viewer's 074 and 315) as the container's scan registers
    /// them: each [RegisterType] class is taken for its interface (the interface is of one
    /// dependency kind, the class implements it and is of that kind only, one public constructor,
    /// no second class for a single-instance interface). Under Mono the scan refuses the WPF
    /// assemblies as a whole, so their registrations go to the container's own Register here, for
    /// every class Mono can load.
    /// </summary>
    [TestFixture]
    public class ReportBuilderRegistrationTests
    {
        [Test]
        public void EveryRegistrationOfTheReportBuilderIsTakenByTheContainer()
        {
            var errors = new StringBuilder();
            using (var container = new JalvetroUnityContainer(null))
            {
                foreach (var assembly in new[] { typeof(ModelLoader).Assembly, typeof(ApplicationMenuConfigurer).Assembly, typeof(OpenFileToolbarItem).Assembly })
                {
                    foreach (var type in LoadableTypes(assembly))
                    {
                        foreach (RegisterTypeAttribute registration in type.GetCustomAttributes(typeof(RegisterTypeAttribute), false))
                        {
                            try
                            {
                                container.Register(registration.RegisteredType, type, errors, assembly.GetName().Name, null);
                            }
                            catch (TypeLoadException)
                            {
                                // A class whose fields are WPF types: Mono loads it only in part.
                            }
                        }
                    }
                }
            }
            Assert.AreEqual(string.Empty, errors.ToString());
        }

        static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null).ToArray();
            }
        }
    }
}
