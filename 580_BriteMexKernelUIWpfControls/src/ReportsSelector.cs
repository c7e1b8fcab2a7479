using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Reporting;
using BriteMex.MeasureControl;

namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    /// The report manager: all report templates found, with the ones the Reports menu offers
    /// checked; the first checked one is the default. A template can be previewed or printed from
    /// here. OK keeps the selection in the kernel options.
    /// </summary>
    public class ReportsSelector : MeasureForm
    {
        private readonly CheckedListBox templateList;
        private readonly TextBox titleBox;

        /// <summary>
        /// Makes the report of a template for printing.
        /// </summary>
        public CreateReportDelegate createReport;

        /// <summary>
        /// Menu commands for the process (print preview of a template).
        /// </summary>
        public event CommandEventHandler Command;

        public ReportsSelector()
        {
            Text = Resources.ReportManager;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 360);
            MinimizeBox = false;
            ShowInTaskbar = false;

            templateList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            templateList.SelectedIndexChanged += (s, e) => ShowTitle();
            titleBox = new TextBox { Dock = DockStyle.Bottom };
            titleBox.TextChanged += (s, e) => { var entry = SelectedEntry; if (entry != null) entry.Title = titleBox.Text; };

            var side = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 120, FlowDirection = FlowDirection.TopDown };
            var previewButton = new Button { Text = Resources.Preview, Width = 110 };
            var printButton = new Button { Text = Resources.Print, Width = 110 };
            previewButton.Click += (s, e) => Preview();
            printButton.Click += (s, e) => Print();
            side.Controls.Add(previewButton);
            side.Controls.Add(printButton);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = Resources.Cancel, DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = Resources.OK, DialogResult = DialogResult.OK };
            ok.Click += (s, e) => SaveSelection();
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            Controls.Add(templateList);
            Controls.Add(titleBox);
            Controls.Add(side);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            LoadTemplates();
        }

        private ReportingCore Reporting
        {
            get { return new ReportingCore(new List<string> { ServiceInterface.Instance.AllUsersKernelConfiguration.CustomReportFolderPath }, true); }
        }

        private TemplateEntry SelectedEntry
        {
            get { return templateList.SelectedItem as TemplateEntry; }
        }

        private void LoadTemplates()
        {
            var selected = ServiceInterface.Instance.Options.SelectedPrintTemplates ?? new List<TemplateMetaData>();
            foreach (var template in Reporting.Templates)
            {
                var metaData = selected.FirstOrDefault(t => string.Compare(t.Path, template.TemplateFile, StringComparison.OrdinalIgnoreCase) == 0);
                var entry = new TemplateEntry(template, metaData != null ? metaData.Title : template.Title);
                templateList.Items.Add(entry, metaData != null);
            }
        }

        private void ShowTitle()
        {
            var entry = SelectedEntry;
            titleBox.Text = entry == null ? string.Empty : entry.Title;
        }

        private void Preview()
        {
            var entry = SelectedEntry;
            if (entry != null && Command != null)
                Command(this, new CommandEventArgsEx(MenuCommand.PrintPreview, entry.Template));
        }

        private void Print()
        {
            var entry = SelectedEntry;
            if (entry == null || createReport == null)
                return;
            var report = createReport(entry.Template, this);
            if (report != null)
            {
                using (report)
                    report.ShowPrintDialog();
            }
        }

        private void SaveSelection()
        {
            var options = ServiceInterface.Instance.Options;
            options.SelectedPrintTemplates = templateList.CheckedItems.Cast<TemplateEntry>()
                .Select((entry, ordinal) => new TemplateMetaData(entry.Template.TemplateFile, entry.Title, ordinal)).ToList();
            ServiceInterface.Instance.SaveKernelOptions();
        }

        private class TemplateEntry
        {
            internal TemplateEntry(ITemplate template, string title)
            {
                Template = template;
                Title = title;
            }

            internal ITemplate Template { get; private set; }

            internal string Title { get; set; }

            public override string ToString()
            {
                return Title;
            }
        }
    }
}
