using System.IO;
using System.Reflection;
using BriteMex.Kernel.Logic.Service;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// The fast data views the kernel renders for Noah when it saves a session (401
    /// SessionFilePersister.Persist, FastDataViewHelper.SetFastDataViews): each action's data type
    /// picks its template from the installed FastDataView folder. The rendering is the report
    /// server's (WPF) and is not run here.
    /// </summary>
    [TestFixture]
    public class FastDataViewTests
    {
        static string Template(DataType dataType)
        {
            var helper = typeof(ServiceInterface).Assembly.GetType("BriteMex.Kernel.Logic.Service.FastDataViewHelper");
            return (string)helper.GetMethod("ReportTemplate", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { dataType });
        }

        /// <summary>
        /// Job: the immittance actions, which the immittance plug-ins save under the ears' Noah codes
        /// (459's DataTypeImmOtoflexLeft/Right, the old plug-in's ImpedanceLeft/Right), get the immittance
        /// template (it was mapped only for the kernel's DataType.Immittance, a value of its own: no
        /// immittance fast data view reached Noah).
        /// </summary>
        [Test]
        public void ImmittanceActionsGetTheImmittanceTemplate()
        {
            foreach (var dataType in new[] { DataType.DataTypeImmOtoflexLeft, DataTypeHelper.DataTypeWithInstance(DataType.ImpedanceRight, 1) })
            {
                var template = Template(dataType);
                Assert.AreEqual("Immittance.otodot", Path.GetFileName(template), dataType.ToString());
                FileAssert.Exists(template);
            }
        }
    }
}
