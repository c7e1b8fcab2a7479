using System;
using System.ComponentModel;
using System.Linq;
using BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold;
using IxbeVel.Immittance.Interface;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// The Immittance2 option grid: the step-size list offered for reflex threshold levels.
    /// </summary>
    [TestFixture]
    public class ImmConfigurationTests
    {
        private sealed class GridContext : ITypeDescriptorContext
        {
            public GridContext(PropertyDescriptor property) { PropertyDescriptor = property; }
            public IContainer Container => null;
            public object Instance => null;
            public PropertyDescriptor PropertyDescriptor { get; }
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) => null;
        }

        [Test]
        public void StepSizeListHidesCustomSizesAndListsEachStepOnce()
        {
            var property = TypeDescriptor.GetProperties(typeof(ReflexThresholdMeasurementSettings))["StimulusIncrementLevel"];
            var values = property.Converter.GetStandardValues(new GridContext(property)).Cast<DbStepSize>().ToList();

            Assert.That(values, Has.No.Member(DbStepSize.UseCustomSizes));
            // Db2 also answers to TwoDb and Step2: one entry in the list.
            Assert.AreEqual(1, values.Count(v => v == DbStepSize.Db2));
            Assert.That(values, Has.Member(DbStepSize.Db5));
        }
    }
}
