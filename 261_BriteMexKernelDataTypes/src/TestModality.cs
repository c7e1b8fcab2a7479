namespace BriteMex.Kernel.Data.Types
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using BriteMex.Plugin;

    /// <summary>
    /// A test modality (test screen) of a plugin, as plugins.config names it.
    /// </summary>
    public sealed class TestModality : PluginBase
    {
        /// <summary>
        /// The test modality instance, created on first use.
        /// </summary>
        [XmlIgnore]
        public ITestModality Instance
        {
            get { return (ITestModality)base.Instance; }
        }

        /// <summary>
        /// The plugin whose TestModalities hold this test modality.
        /// </summary>
        [XmlIgnore]
        public Plugin Parent
        {
            get { return PluginCollection.FindParent(this); }
        }

        /// <summary>
        /// Creates the instance now if it does not exist yet.
        /// </summary>
        public void Instantiate()
        {
            object created = base.Instance;
        }

        public override string ToString()
        {
            return TypeName;
        }
    }

    /// <summary>
    /// The test modalities of a plugin.
    /// </summary>
    [Serializable]
    [XmlType("TestModalities")]
    public class TestModalityCollection : List<TestModality>, IDisposable
    {
        public static TestModalityCollection CreateFromIEnumerable(IEnumerable<TestModality> testModalities)
        {
            var collection = new TestModalityCollection();
            collection.AddRange(testModalities);
            return collection;
        }

        /// <summary>
        /// Disposes the test modality instances that were created.
        /// </summary>
        public void Dispose()
        {
            foreach (TestModality testModality in this)
            {
                if (testModality.IsInstansiated)
                    testModality.Dispose();
            }
        }
    }

    /// <summary>
    /// Test modalities are the same when they name the same type.
    /// </summary>
    internal sealed class TestModalityComparer : IEqualityComparer<TestModality>
    {
        public bool Equals(TestModality x, TestModality y)
        {
            if (x == null || y == null)
                return x == null && y == null;
            return x.TypeName == y.TypeName;
        }

        public int GetHashCode(TestModality obj)
        {
            return obj.TypeName == null ? 0 : obj.TypeName.GetHashCode();
        }
    }
}
