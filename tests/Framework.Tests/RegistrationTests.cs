using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;

namespace Framework.Tests
{
    /// <summary>
    /// Every [RegisterType] of the suite's assemblies in the output folder as the container's own
    /// Register takes it: one container per signing key, as the container trusts one key at a time
    /// (the unsigned kernel and modules, the viewer's own components), so that a second class for a
    /// single-instance interface counts too. Under Mono the scan refuses the WPF assemblies as a
    /// whole, so the classes Mono can load are handed to Register directly.
    /// </summary>
    [TestFixture]
    public class RegistrationTests
    {
        [Test]
        public void TheContainerTakesEveryRegistrationOfTheSuite()
        {
            var errors = new StringBuilder();
            var dir = TestContext.CurrentContext.TestDirectory;
            var files = Directory.GetFiles(dir, "*.dll").Concat(Directory.GetFiles(dir, "*.exe")).Where(x => !x.EndsWith(".Tests.dll"));
            foreach (var signingSet in files.Select(Load).Where(x => x != null).GroupBy(x => BitConverter.ToString(x.GetName().GetPublicKeyToken() ?? new byte[0])))
            {
                using (var container = new JalvetroUnityContainer(null))
                {
                    foreach (var assembly in signingSet)
                    {
                        // The scan takes the exported types; a generic registration names each closed
                        // form the class implements, else the open one. An abstract class is never
                        // made (271's repository base names its interface for its subclasses to read).
                        foreach (var type in LoadableTypes(assembly).Where(x => x.IsVisible && !x.IsAbstract))
                        {
                            try
                            {
                                foreach (RegisterTypeAttribute registration in type.GetCustomAttributes(typeof(RegisterTypeAttribute), false))
                                {
                                    var closed = type.GetInterfaces().Where(x => registration.RegisteredType.IsGenericTypeDefinition && x.IsGenericType && x.GetGenericTypeDefinition() == registration.RegisteredType && !x.ContainsGenericParameters).ToList();
                                    foreach (var registeredType in closed.Any() ? closed : new[] { registration.RegisteredType }.ToList())
                                        container.Register(registeredType, type, errors, assembly.GetName().Name, null);
                                }
                            }
                            catch (TypeLoadException)
                            {
                                // A class whose fields or attributes are WPF types: Mono loads it only in part.
                            }
                            catch (FileNotFoundException)
                            {
                            }
                        }
                    }
                }
            }
            Assert.AreEqual(string.Empty, errors.ToString(), errors.ToString());
        }

        static Assembly Load(string file)
        {
            try
            {
                return Assembly.LoadFrom(file);
            }
            catch (BadImageFormatException)
            {
                return null;
            }
            catch (FileLoadException)
            {
                return null;
            }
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
