using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Utility
{
    /// <summary>
    /// Shows wizard pages (a wizard's GetWizardPages) modally in a <see cref="WizardForm"/>.
    /// </summary>
    public static class GenericWizard
    {
        /// <param name="imageWidth">Width of the pages' content; 0 keeps the form's size.</param>
        /// <param name="imageHeight">Height of the pages' content; 0 keeps the form's size.</param>
        public static DialogResult ShowDialog(IWin32Window owner, ControlCollection pages, string title, int imageWidth = 0, int imageHeight = 0)
        {
            using (var form = new WizardForm())
            {
                form.Pages = pages;
                form.Text = title ?? string.Empty;
                form.ClientSize = new Size(Math.Max(form.ClientSize.Width, imageWidth), Math.Max(form.ClientSize.Height, imageHeight + 40));
                return form.ShowDialog(owner);
            }
        }
    }
}
