/*
 * Opens a property grid on a new RemView inside a 600 by 500 form, so the options can be checked
 * by eye. It also declares a small expandable class that bundles several button types for the same
 * purpose.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class ButtonConfigUnitTest
    {
        public void Test()
        {
            PropertyGrid grid = new PropertyGrid();
            grid.SelectedObject = new RemView();
            Form form = new Form { Width = 600, Height = 500 };
            grid.Width = 600;
            grid.Height = 400;
            form.Controls.Add(grid);
            grid.Show();
            // ShowDialog runs the form modally, so Test does not return until the window is
            // closed.
            form.ShowDialog();
        }

        /// <summary>
        /// The plain ExpandableObjectConverter lets the grid open the nested collections and
        /// configurations when this class is shown.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class TestClass
        {
            private ReurButtonCollection reur = new ReurButtonCollection();
            private ReorButtonConfig reor = new ReorButtonConfig();
            private RearButtonCollection rear = new RearButtonCollection();

            public TestClass()
            {
            }

            public ReurButtonCollection Reur
            {
                get { return reur; }
                set { reur = value; }
            }

            public ReorButtonConfig Reor
            {
                get { return reor; }
                set { reor = value; }
            }

            public RearButtonCollection Rear
            {
                get { return rear; }
                set { rear = value; }
            }
        }
    }
}
