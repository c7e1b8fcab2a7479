/*
 * Shows a MyTestTypePanel on a form and records every command name it raises. It clicks the sdt
 * test-type button, then the left ear button, and checks that the ear click's command still names
 * sdt as the test type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The test-type panel of 430: its radio buttons report "TestTypeChanged,type,...".
    /// </summary>
    [TestFixture, RequiresSTA]
    public class MyTestTypePanelTests
    {
        [Test]
        public void AnEarClickKeepsTheChosenTestType()
        {
            using (var form = new Form())
            {
                var panel = new MyTestTypePanel();
                form.Controls.Add(panel);
                // The form is shown so the radio buttons can be selected; PerformClick does
                // nothing on a control that cannot be selected.
                form.Show();
                var commands = new List<string>();
                panel.Command += (s, e) => commands.Add(e.CommandName);

                ((RadioButton)panel.Controls.Find("sdt", true)[0]).PerformClick();
                ((RadioButton)panel.Controls.Find("left", true)[0]).PerformClick();

                // One command per click.
                Assert.AreEqual(2, commands.Count);
                StringAssert.StartsWith("TestTypeChanged,sdt,", commands[1]);
            }
        }
    }
}
