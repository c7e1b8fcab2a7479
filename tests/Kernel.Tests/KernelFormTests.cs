/*
 * Hosts a KernelForm in a plain Form, after constructing ServiceInterface, and gives the host the
 * kernel form's MainMenu. Every MenuCommand the form raises is recorded. Tests find menu items by
 * text with ampersands removed and click them, then check either the form's task pane state or the
 * recorded commands. One test sets a test menu on the form and reads MainMenu again to see the
 * merged items. RequiresSTA gives the Windows Forms controls the single-threaded apartment they
 * need.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// The kernel window's content: KernelForm with the MenuForm menus the container merges.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class KernelFormTests
    {
        Form host;
        KernelForm kernelForm;
        /// <summary>
        /// NUnit reuses one fixture instance for all its tests, so setup clears this list.
        /// </summary>
        readonly List<MenuCommand> commands = new List<MenuCommand>();

        [SetUp]
        public void ShowKernelForm()
        {
            commands.Clear();
            host = new Form();
            // The kernel service the menus read their report templates from, as the process starts it.
            new ServiceInterface(host, true, true);
            kernelForm = new KernelForm(new RunningMode(true, null), null);
            kernelForm.Command += (s, e) => commands.Add(e.Command);
            host.Controls.Add(kernelForm);
            host.Menu = (MainMenu)kernelForm.MainMenu;
            host.Show();
        }

        [TearDown]
        public void CloseKernelForm()
        {
            host.Dispose();
        }

        MenuItem Item(string menu, string item)
        {
            // The top menu must match exactly, while the item only has to start with the given
            // text. Single throws if no item or several items match.
            var top = host.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == menu);
            return top.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "").StartsWith(item));
        }

        [Test]
        public void MainMenuHasTheKernelMenusAndTheNavigatorOpens()
        {
            CollectionAssert.AreEqual(new[] { "File", "Edit", "View", "Measurement", "Tools", "Reports", "Help" },
                host.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text.Replace("&", "")).ToArray());

            // The first entry under Task pane switches the pane to the navigator without raising a
            // command.
            Item("View", "Task pane").MenuItems.Cast<MenuItem>().First().PerformClick();

            Assert.AreEqual(TaskPaneContent.Navigator, kernelForm.TaskPaneContent);
            CollectionAssert.IsEmpty(commands);
        }

        /// <summary>
        /// The active test's menu (here the tone test's, as 430 builds it), which the process hands the
        /// kernel window, is merged into the kernel's menus that the container shows.
        /// </summary>
        [Test]
        public void TheActiveTestsMenuJoinsTheKernelMenus()
        {
            kernelForm.Menu = new BriteMex.Plugin.Aud.UI.MenuTone().Menu;
            // MainMenu is read again after Menu changes, so the host shows the merged menus.
            host.Menu = (MainMenu)kernelForm.MainMenu;

            Assert.IsNotNull(Item("View", "Legend"));
            Assert.IsNotNull(Item("View", "Task pane"));
        }

        [TestCase("File", "Export configuration", MenuCommand.ExportSettings)]
        [TestCase("File", "Import configuration", MenuCommand.ImportSettings)]
        [TestCase("File", "Print to PDF", MenuCommand.PrintToPDF)]
        [TestCase("Edit", "Undo", MenuCommand.Undo)]
        [TestCase("Tools", "Configuration wizard", MenuCommand.Configuration)]
        [TestCase("Help", "Show suppressed warnings", MenuCommand.ShowHiddenDialogs)]
        [TestCase("Help", "About", MenuCommand.AboutDialog)]
        public void MenuItemsReachTheCommandNamesOfTheProcess(string menu, string item, MenuCommand command)
        {
            Item(menu, item).PerformClick();

            // Exactly one command must arrive: the one the menu item maps to.
            CollectionAssert.AreEqual(new[] { command }, commands);
        }
    }
}
