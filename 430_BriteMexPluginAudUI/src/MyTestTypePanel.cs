/*
 * Panel of radio buttons, a mask check box and four combo boxes whose choices are packed into a
 * comma-separated command string and raised through the Command event. The constructor wires the
 * handlers and sets the starting selections. TestTypeChanged rebuilds the fields on each user
 * change and raises "TestTypeChanged,..."; GetCommand rebuilds the same fields without that prefix
 * for callers that query the current state. The fields _type, _mask, _trans1, _trans2, _sig1 and
 * _sig2 are shared state that both methods overwrite. GetEar and SetEar map the second group's
 * radio buttons to EarStates.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin;

    public class MyTestTypePanel: MeasureFormControl
    {
        private ComboBox TransCombo1;
        private String _type;
        private int _mask;
        private ComboBox TransCombo2;
        private int _trans1;
        private ComboBox SigCombo1;
        private ComboBox SigCombo2;
        private Label label1;
        private Label label2;
        private int _trans2;
        private int _sig1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private CheckBox MaskBox;
        private RadioButton wrs;
        private RadioButton mcl;
        private RadioButton ucl;
        private RadioButton sdt;
        private RadioButton srt;
        private RadioButton left;
        private RadioButton bin;
        private RadioButton right;
        private int _sig2;

        public MyTestTypePanel()
        {
            this.InitializeComponent();
            // Only radio buttons directly inside a group box get the handler, which covers both
            // the test-type group and the ear group.
            foreach (Control l_control in base.Controls)
            {
                if (l_control is GroupBox)
                {
                    foreach (Control ctrl in l_control.Controls)
                    {
                        if (ctrl is RadioButton)
                        {
                            ((RadioButton)ctrl).Click += new EventHandler(TestTypeChanged);
                        }
                    }
                }
            }
            MaskBox.Click += new EventHandler(TestTypeChanged);
            TransCombo1.SelectedIndexChanged += new EventHandler(TestTypeChanged);
            TransCombo2.SelectedIndexChanged += new EventHandler(TestTypeChanged);
            // The transducer handlers are already attached here, but _type is still null, so no
            // command is raised; the signal combos are wired only after their values are set.
            TransCombo1.SelectedIndex = 2;
            TransCombo1.SelectedItem = 2;
            TransCombo2.SelectedIndex = 3;
            TransCombo2.SelectedItem = 3;
            SigCombo1.SelectedItem = 2;
            SigCombo1.SelectedIndex = 2;
            SigCombo2.SelectedItem = 2;
            SigCombo2.SelectedIndex = 2;
            SigCombo1.SelectedIndexChanged += new EventHandler(TestTypeChanged);
            SigCombo2.SelectedIndexChanged += new EventHandler(TestTypeChanged);
            _type = null;
            _mask = 0;

            _trans1 = TransCombo1.SelectedIndex;
            _trans2 = TransCombo2.SelectedIndex;
            _sig1 = SigCombo1.SelectedIndex;
            _sig2 = SigCombo2.SelectedIndex;
            // Setting Checked in code does not raise Click, so _type stays null until the user
            // clicks a test type or GetCommand is called.
            sdt.Checked = true;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.UpdateStyles();
        }

        private void sendInit()
        {
            // If GetCommand returns null, the concatenation yields just "TestTypeChanged,".
            String l_command = "TestTypeChanged,";
            l_command += this.GetCommand();
            this.OnCommand(l_command);
        }

        public void TestTypeChanged(Object sender, EventArgs e)
        {
            String command = "TestTypeChanged";
            _trans1 = TransCombo1.SelectedIndex;
            _trans2 = TransCombo2.SelectedIndex;
            _sig1 = SigCombo1.SelectedIndex;
            _sig2 = SigCombo2.SelectedIndex;
            // The mask code is 2 when masking with the same transducer index on both sides, 1 when
            // the indices differ, and 0 when unchecked; for example, indices 2 and 3 with the box
            // checked give 1.
            if (MaskBox.Checked && (_trans1 == _trans2))
            {
                _mask = 2; ;
            }
            else if (MaskBox.Checked && (_trans1 != _trans2))
            {
                _mask = 1;
            }
            else
            {
                _mask = 0;
            }
            // Only a click on a test-type radio changes _type; the ear buttons leave it as it is.
            if (sender is RadioButton && ((RadioButton)sender).Parent == groupBox1)
            {
                _type = ((RadioButton)sender).Tag.ToString();
            }
            // Nothing is raised until a test type is known; with sdt, indices 2 and 3, mask 1 and
            // signals 2 and 2, the command is "TestTypeChanged,sdt,2,3,1,2,2".
            if (_type != null)
            {
                command += "," + _type + "," + _trans1.ToString() + "," + _trans2.ToString() + "," + _mask.ToString()
                    + "," + _sig1.ToString() + "," + _sig2.ToString();
                this.OnCommand(command);
            }
        }

        /// <summary>
        /// Returns null only if no test-type radio is checked and _type was never set; otherwise it
        /// returns the last _type, so the value persists.
        /// </summary>
        public string GetCommand()
        {
            String l_output = null;
            _trans1 = TransCombo1.SelectedIndex;
            _trans2 = TransCombo2.SelectedIndex;
            _sig1 = SigCombo1.SelectedIndex;
            _sig2 = SigCombo2.SelectedIndex;
            if (MaskBox.Checked && (_trans1 == _trans2))
            {
                _mask = 2; ;
            }
            else if (MaskBox.Checked && (_trans1 != _trans2))
            {
                _mask = 1;
            }
            else
            {
                _mask = 0;
            }
            // If several were checked, the last match in this sequence wins.
            if (this.sdt.Checked)
            {
                _type = this.sdt.Tag.ToString();
            }
            if (this.srt.Checked)
            {
                _type = this.srt.Tag.ToString();
            }
            if (this.ucl.Checked)
            {
                _type = this.ucl.Tag.ToString();
            }
            if (this.mcl.Checked)
            {
                _type = this.mcl.Tag.ToString();
            }
            if (this.wrs.Checked)
            {
                _type = this.wrs.Tag.ToString();
            }
            if (_type != null)
            {
                l_output = _type + "," + _trans1.ToString() + "," + _trans2.ToString() + "," + _mask.ToString()
                    + "," + _sig1.ToString() + "," + _sig2.ToString();
            }
            return l_output;
        }
        /// <summary>
        /// Returns None when no ear radio is checked; later checks take precedence.
        /// </summary>
        public EarStates GetEar()
        {
            EarStates l_output = EarStates.None;
            if (left.Checked)
            {
                l_output = EarStates.Left;
            }
            if (right.Checked)
            {
                l_output = EarStates.Right;
            }
            if (bin.Checked)
            {
                l_output = EarStates.Bin;
            }
            return l_output;
        }
        /// <summary>
        /// Passing None, or any other value, leaves the current selection unchanged.
        /// </summary>
        public void SetEar(EarStates ear)
        {
            if (ear == EarStates.Left)
            {
                left.Checked = true;
            }
            if (ear == EarStates.Right)
            {
                right.Checked = true;
            }
            if (ear == EarStates.Bin)
            {
                bin.Checked = true;
            }
        }

        public event CommandEventHandler Command;
        /// <summary>
        /// Both overloads raise Command only when a handler is subscribed.
        /// </summary>
        protected void OnCommand(string commandName, object tag, bool store)
        {
            if (Command != null)
            {
                Command(this, new CommandEventArgs(commandName, tag, store));
            }
        }

        protected void OnCommand(string commandName)
        {
            if (Command != null)
            {
                Command(this, new CommandEventArgs(commandName));
            }
        }
        /// <summary>
        /// The combo indices sent in commands are positions in these item lists, so reordering or
        /// inserting items changes the numbers that receivers see.
        /// </summary>
        private void InitializeComponent()
        {
            TransCombo1 = new System.Windows.Forms.ComboBox();
            TransCombo2 = new System.Windows.Forms.ComboBox();
            SigCombo1 = new System.Windows.Forms.ComboBox();
            SigCombo2 = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            MaskBox = new System.Windows.Forms.CheckBox();
            wrs = new System.Windows.Forms.RadioButton();
            mcl = new System.Windows.Forms.RadioButton();
            ucl = new System.Windows.Forms.RadioButton();
            sdt = new System.Windows.Forms.RadioButton();
            srt = new System.Windows.Forms.RadioButton();
            groupBox2 = new System.Windows.Forms.GroupBox();
            left = new System.Windows.Forms.RadioButton();
            bin = new System.Windows.Forms.RadioButton();
            right = new System.Windows.Forms.RadioButton();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // TransCombo1
            // 
            TransCombo1.FormattingEnabled = true;
            TransCombo1.Items.AddRange(new object[] { "None", "NoSignal", "ACL", "ACR", "ACBin", "BCL", "BCR", "BCBin", "FFL", "FFR", "FFBin" });
            TransCombo1.Location = new System.Drawing.Point(125, 20);
            TransCombo1.Name = "TransCombo1";
            TransCombo1.Size = new System.Drawing.Size(62, 21);
            TransCombo1.TabIndex = 6;
            TransCombo1.Tag = "transducer1";
            // 
            // TransCombo2
            // 
            TransCombo2.FormattingEnabled = true;
            TransCombo2.Items.AddRange(new object[] { "None", "NoSignal", "ACL", "ACR", "ACBin", "BCL", "BCR", "BCBin", "FFL", "FFR", "FFBin" });
            TransCombo2.Location = new System.Drawing.Point(125, 47);
            TransCombo2.Name = "TransCombo2";
            TransCombo2.Size = new System.Drawing.Size(62, 21);
            TransCombo2.TabIndex = 7;
            TransCombo2.Tag = "transducer2";
            // 
            // SigCombo1
            // 
            SigCombo1.FormattingEnabled = true;
            SigCombo1.Items.AddRange(new object[] { "Unknown", "NoSignal", "Tone", "Warble", "NBN", "SN", "WN", "PN", "AUX", "MIC", "RecMix", "User2", "User3" });
            SigCombo1.Location = new System.Drawing.Point(197, 19);
            SigCombo1.Name = "SigCombo1";
            SigCombo1.Size = new System.Drawing.Size(70, 21);
            SigCombo1.TabIndex = 8;
            SigCombo1.Tag = "signal1";
            // 
            // SigCombo2
            // 
            SigCombo2.FormattingEnabled = true;
            SigCombo2.Items.AddRange(new object[] { "Unknown", "NoSignal", "Tone", "Warble", "NBN", "SN", "WN", "PN", "AUX", "MIC", "RecMix", "User2", "User3" });
            SigCombo2.Location = new System.Drawing.Point(197, 46);
            SigCombo2.Name = "SigCombo2";
            SigCombo2.Size = new System.Drawing.Size(71, 21);
            SigCombo2.TabIndex = 9;
            SigCombo2.Tag = "signal2";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(123, 3);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(59, 13);
            label1.TabIndex = 10;
            label1.Text = "Trans. L/R";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(202, 3);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(58, 13);
            label2.TabIndex = 11;
            label2.Text = "Signal L/R";
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.Color.Transparent;
            groupBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            groupBox1.Controls.Add(MaskBox);
            groupBox1.Controls.Add(wrs);
            groupBox1.Controls.Add(mcl);
            groupBox1.Controls.Add(ucl);
            groupBox1.Controls.Add(sdt);
            groupBox1.Controls.Add(srt);
            groupBox1.ForeColor = System.Drawing.Color.Transparent;
            groupBox1.Location = new System.Drawing.Point(3, -1);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(116, 73);
            groupBox1.TabIndex = 15;
            groupBox1.TabStop = false;
            // 
            // MaskBox
            // 
            MaskBox.AutoSize = true;
            MaskBox.ForeColor = System.Drawing.SystemColors.ControlText;
            MaskBox.Location = new System.Drawing.Point(61, 54);
            MaskBox.Name = "MaskBox";
            MaskBox.Size = new System.Drawing.Size(52, 17);
            MaskBox.TabIndex = 11;
            MaskBox.Tag = "mask";
            MaskBox.Text = "Mask";
            MaskBox.UseVisualStyleBackColor = true;
            // 
            // wrs
            // 
            wrs.AutoSize = true;
            wrs.ForeColor = System.Drawing.SystemColors.ControlText;
            wrs.Location = new System.Drawing.Point(8, 50);
            wrs.Name = "wrs";
            wrs.Size = new System.Drawing.Size(51, 17);
            wrs.TabIndex = 10;
            wrs.Tag = "wrs";
            wrs.Text = "WRS";
            wrs.UseVisualStyleBackColor = true;
            // 
            // mcl
            // 
            mcl.AutoSize = true;
            mcl.ForeColor = System.Drawing.SystemColors.ControlText;
            mcl.Location = new System.Drawing.Point(60, 31);
            mcl.Name = "mcl";
            mcl.Size = new System.Drawing.Size(47, 17);
            mcl.TabIndex = 9;
            mcl.Tag = "mcl";
            mcl.Text = "MCL";
            mcl.UseVisualStyleBackColor = true;
            // 
            // ucl
            // 
            ucl.AutoSize = true;
            ucl.ForeColor = System.Drawing.SystemColors.ControlText;
            ucl.Location = new System.Drawing.Point(60, 10);
            ucl.Name = "ucl";
            ucl.Size = new System.Drawing.Size(46, 17);
            ucl.TabIndex = 8;
            ucl.Tag = "ucl";
            ucl.Text = "UCL";
            ucl.UseVisualStyleBackColor = true;
            // 
            // sdt
            // 
            sdt.AutoSize = true;
            sdt.ForeColor = System.Drawing.SystemColors.ControlText;
            sdt.Location = new System.Drawing.Point(8, 29);
            sdt.Name = "sdt";
            sdt.Size = new System.Drawing.Size(47, 17);
            sdt.TabIndex = 7;
            sdt.Tag = "sdt";
            sdt.Text = "SDT";
            sdt.UseVisualStyleBackColor = true;
            // 
            // srt
            // 
            srt.AutoSize = true;
            srt.ForeColor = System.Drawing.SystemColors.ControlText;
            srt.Location = new System.Drawing.Point(8, 9);
            srt.Name = "srt";
            srt.Size = new System.Drawing.Size(47, 17);
            srt.TabIndex = 6;
            srt.Tag = "srt";
            srt.Text = "SRT";
            srt.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            groupBox2.BackColor = System.Drawing.Color.Transparent;
            groupBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            groupBox2.Controls.Add(left);
            groupBox2.Controls.Add(bin);
            groupBox2.Controls.Add(right);
            groupBox2.ForeColor = System.Drawing.Color.Transparent;
            groupBox2.Location = new System.Drawing.Point(276, 0);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(57, 72);
            groupBox2.TabIndex = 16;
            groupBox2.TabStop = false;
            // 
            // left
            // 
            left.AutoSize = true;
            left.ForeColor = System.Drawing.SystemColors.ControlText;
            left.Location = new System.Drawing.Point(3, 48);
            left.Name = "left";
            left.Size = new System.Drawing.Size(43, 17);
            left.TabIndex = 17;
            left.Tag = "left";
            left.Text = "Left";
            left.UseVisualStyleBackColor = true;
            // 
            // bin
            // 
            bin.AutoSize = true;
            bin.ForeColor = System.Drawing.SystemColors.ControlText;
            bin.Location = new System.Drawing.Point(3, 27);
            bin.Name = "bin";
            bin.Size = new System.Drawing.Size(40, 17);
            bin.TabIndex = 16;
            bin.Tag = "bin";
            bin.Text = "Bin";
            bin.UseVisualStyleBackColor = true;
            // 
            // right
            // 
            right.AutoSize = true;
            right.ForeColor = System.Drawing.SystemColors.ControlText;
            right.Location = new System.Drawing.Point(3, 7);
            right.Name = "right";
            right.Size = new System.Drawing.Size(50, 17);
            right.TabIndex = 15;
            right.Tag = "right";
            right.Text = "Right";
            right.UseVisualStyleBackColor = true;
            // 
            // MyTestTypePanel
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            BackColor = System.Drawing.Color.White;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(SigCombo2);
            Controls.Add(SigCombo1);
            Controls.Add(TransCombo2);
            Controls.Add(TransCombo1);
            Controls.Add(groupBox1);
            Controls.Add(groupBox2);
            ForeColor = System.Drawing.SystemColors.ControlText;
            Name = "MyTestTypePanel";
            Size = new System.Drawing.Size(334, 73);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
