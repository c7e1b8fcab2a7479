using System;
using System.ComponentModel;
using System.Linq;
using BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold;
using IxbeVel.Immittance.Interface;
using NUnit.Framework;
using Rst = BriteMex.Plugin.Immittance2.Configuration.ReflexSignalType;

namespace Imm.Tests
{
    /// <summary>
    /// The Immittance2 option grid: the step-size list offered for reflex threshold levels, the
    /// stimuli offered for the presentation order.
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

        [Test]
        public void PresentationOrderListsTheTonesAndNoisesOnly()
        {
            var property = TypeDescriptor.GetProperties(typeof(BriteMex.Plugin.Immittance2.Configuration.StimulusPresentationOrder))["StimulusType1"];
            var values = property.Converter.GetStandardValues(new GridContext(property)).Cast<Rst>();

            // 250 Hz, 3 kHz and 6 kHz are hidden; the signal codes of the adapters' version are not offered.
            Assert.AreEqual(new[] { Rst.Freq500Hz, Rst.Freq1kHz, Rst.Freq2kHz, Rst.Freq4kHz, Rst.BBN, Rst.LBN, Rst.HBN }, values.ToArray());
        }
    }
}
