#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Logic;

#endregion Using Directives

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Implements a compare select box
    /// </summary>
    public partial class CompareSelectBox : UserViewBox, IPrintable
    {
        #region Private variables

        /// <summary>
        /// Aided condition combobox content
        /// </summary>
        List<string> aidedcond;

        /// <summary>
        /// Test type combobox content
        /// </summary>
        List<string> testType;

        /// <summary>
        /// Pending check change, valid only while listBox1_ItemCheck runs OnCommand. ItemCheck is
        /// raised before the item's state changes, so CheckedIndices uses these fields to report
        /// the state the item is about to take.
        /// </summary>
        private int? aboutToChangeIndex;
        private bool aboutToSetNewValue;
        /// <summary>
        /// Nesting depth of BeginUpdate calls. While it is above zero, combo, checkbox and
        /// item-check changes fire no command.
        /// </summary>
        private int updating;
        #endregion Private variables

        #region Constructors and destructor

        /// <summary>
        /// Instansiates an instance of the CompareSelectBox class. 
        ///</summary>
        public CompareSelectBox()
        {
            InitializeComponent();

            type_ = BoxType.IndependentLayoutControl;
            priority_ = 5;

            // init test type combobox

            testType = new List<string>(new string[] { StringResource.CompareSelectAll, StringResource.CompareSelectAC, StringResource.CompareSelectBC, StringResource.CompareSelectSF });
            // SelectedTestType casts comboBox1's index straight to TestType, so this list's order
            // must match that enum's values. The same applies to aidedcond and AidedMode.
            comboBox1.DataSource = testType;
            aidedcond = new List<string>(new string[] { StringResource.CompareSelectAll, StringResource.CompareSelectUnaided, StringResource.CompareSelectAided1, StringResource.CompareSelectAided2 });
            comboBox2.DataSource = aidedcond;
            listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
        }

        /// <summary>
        /// Selection is cleared on every change, so only the check boxes carry meaning.
        /// </summary>
        void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            listBox1.SelectedItems.Clear();
        }
        
        #endregion Constructors and destructor

        #region Public methods
        [Browsable(false)]
        public TestType SelectedTestType
        {
            // SelectedIndex is -1 when nothing is selected, and the cast passes that through
            // unchanged.
            get { return (TestType)comboBox1.SelectedIndex; }
        }

        [Browsable(false)]
        public AidedMode SelectedAidedMode
        {
            get { return (AidedMode)comboBox2.SelectedIndex; }
        }

        [Browsable(false)]
        public void AddDescription(string s)
        {
            listBox1.Items.Add(s);
        }

        [Browsable(false)]
        public void AddDescription(string s,bool check)
        {
            System.Windows.Forms.ListViewItem newItem = new System.Windows.Forms.ListViewItem(s);
            newItem.Checked = !check;
            newItem.Checked = check;
            listBox1.Items.Add(newItem);
        }

        /// <summary>
        /// Reuses existing items: it trims the surplus, rewrites the rest and appends the missing
        /// ones. check must be at least as long as s. Example: 5 items and s of length 3 leaves
        /// items 0..2 rewritten. Check changes made while updating is above zero fire no command.
        /// </summary>
        public void UpdateDescription(string[] s, bool[] check)
        {
            //check size of strings and selected
            while (listBox1.Items.Count > s.Length)
            {
                listBox1.Items.RemoveAt(listBox1.Items.Count - 1);
            }
            
            for (int i = 0; i < s.Length; i++)
            {
                if (listBox1.Items.Count > i)
                {
                    listBox1.Items[i].Text = s[i];
                    listBox1.Items[i].Checked = check[i];
                }
                else
                {
                    AddDescription(s[i], check[i]);
                }
            }
        }

        /// <summary>
        /// Set a description item indicated by index into the checked or unchecked state
        /// </summary>
        /// <param name="index">Index of item</param>
        /// <param name="check">True to set to checked state</param>
        [Browsable(false)]
        public void SetDescriptionCheckedState(int index, bool check)
        {
            listBox1.Items[index].Checked = check;
        }
        
        /// <summary>
        /// Set a the foreground color of a specific input item
        /// </summary>
        /// <param name="index">Index of item</param>
        /// <param name="color">color</param>
        [Browsable(false)]
        public void SetForeColorColor(int index, System.Drawing.Color color)
        {
            listBox1.Items[index].ForeColor = color;
        }

        [Browsable(false)]
        public void ClearDescriptions()
        {
            listBox1.Items.Clear();
        }

        [Browsable(false)]
        public bool isItemSelected(int index)
        {
            // Reads the check state, not the list selection.
            return listBox1.CheckedIndices.Contains(index);
        }

        [Browsable(false)]
        public int ItemsCount
        {
            get { return listBox1.Items.Count; }
        }
        
        [Browsable(false)]
        public int[] CheckedIndices
        {
            get
            {
                // Order of checked indices is not guarantied ... so we are going to sort it
                List<int> indexList = new List<int>();
                foreach (var item in listBox1.CheckedIndices)
                {
                    indexList.Add((int)item);
                }

                // Example: checked {0,2}. Checking item 1 gives {0,1,2}, and unchecking item 2
                // gives {0}.
                bool addItem = this.aboutToSetNewValue;
                if (aboutToChangeIndex.HasValue)
                {
                    for (int i = indexList.Count - 1; i >= 0; i--)
                    {
                        if (aboutToChangeIndex == indexList[i])
                        {
                            // OK this an item that is about to change. indexList will tell you that it has been CHECKED already, but It is not YET.
                            // lets make sure that forget about it as checked

                            if (!this.aboutToSetNewValue)
                            {
                                indexList.RemoveAt(i);
                            }
                            addItem = false;
                        }
                    }

                    if (addItem)
                    {
                        // We need to report on item the gets checked
                        indexList.Add(aboutToChangeIndex.Value);
                    }
                }
                indexList.Sort();
                return indexList.ToArray();
            }
        }

        [Browsable(false)]
        public bool DiffereceEnabled
        {
            get  { 
                return checkBox1.Checked; 
            }
        }

        /// <summary>
        /// Each call must be paired with EndUpdate. Nested pairs fire one command, at the outermost
        /// EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            updating++;
        }

        public void EndUpdate()
        {
            // Extra EndUpdate calls leave the count at zero and still fire a command.
            if (updating > 0)
            {
                updating--;
            }
            if (updating <= 0)
            {
                OnCommand(this.Tag);
            }
        }

        public void Draw(PaintEventArgs pe)
        {
        }

        #endregion Public Methods

        #region Private methods

        private void ExtSelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating <= 0)
            {
                OnCommand(this.Tag);
            }
        }

        private void listBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.CurrentValue == e.NewValue)
            {
                //NO real change
                return;
            }

            // Changes made during an update are reported once by EndUpdate.
            if (updating > 0)
            {
                //We are being updated. We should notisfy our controler by Changed event.
                //It will result in a new EndUpdate call
                return;
            }
           
            // These must be set before OnCommand, because the item does not yet show its new
            // state. They are cleared afterwards so later reads use the real state.
            aboutToChangeIndex = e.Index;
            aboutToSetNewValue = e.NewValue == CheckState.Checked;
                
            //Do fire an event
            OnCommand(this.Tag);
            aboutToChangeIndex = null;
        }


        #endregion Private methods
    }
                
    
    /// <summary>
    /// Refuses to uncheck the last checked item. The veto sets NewValue back to CurrentValue before
    /// base.OnItemCheck, so listBox1_ItemCheck sees no change and fires nothing.
    /// </summary>
    class CompareCheckedListBox : System.Windows.Forms.ListView
    {
        /// <summary>
        /// Should always have at least one selected item
        /// </summary>
        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            if (ice.NewValue == CheckState.Unchecked && CheckedItems.Count <= 1)
            {
                // At least one selected
                ice.NewValue = ice.CurrentValue;
            }
            base.OnItemCheck(ice);
        }
    }
}
