using System.Globalization;
using System.Threading;
using BriteMex.Plugin.Aud.UILibrary;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The number lists of the audiogram graphs (ValueRect="125,-10,8000,120" in markup, the print
    /// templates' Columns) read and written through 434's Doublelist converter.
    /// </summary>
    [TestFixture]
    public class StringListDoubleTypeConverterTests
    {
        [Test]
        public void ANumberListReadsTheSameOnAMachineWithDecimalCommas()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("da-DK");
            try
            {
                var converter = new StringListDoubleTypeConverter();
                var list = (Doublelist)converter.ConvertFrom("125,-10,0.5");

                CollectionAssert.AreEqual(new[] {125, -10, 0.5}, list);
                Assert.AreEqual("125,-10,0.5", converter.ConvertTo(list, typeof(string)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
