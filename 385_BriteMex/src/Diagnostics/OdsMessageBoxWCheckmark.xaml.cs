/*
 * WPF window that shows an info icon, a message, an OK button and an optional "don't show again"
 * checkbox. GetMessageBox builds the window and removes the checkbox when it is not wanted.
 * ShowDialog(object) opens it modally under the shared MessageBoxBase flag and then records the
 * checkbox state that DontShowChecked exposes.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace BriteMex.Diagnostics
{
   using BriteMex.LowLevelUtility;
   using BriteMex.MeasureControl;
   using System.Threading;


   public partial class MessageBoxWithCheckmark : MeasureWindow
   {
      /// <summary>
      /// Set only by ShowDialog(object); it stays false after Show or when the shared flag blocked
      /// the dialog.
      /// </summary>
      private bool dontShow;

      //Constructor for the message box
      public MessageBoxWithCheckmark(string text, string caption)
      {
         InitializeComponent();

         // Add the icon to the window
         System.IO.Stream iconStream = this.GetType().Assembly.GetManifestResourceStream("BriteMex.Diagnostics.res.Info.ico");
         // The first frame of the embedded icon is used as the image source.
         IconBitmapDecoder ibd = new IconBitmapDecoder(iconStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
         ImageSource source = ibd.Frames[0];
         imageInfoIcon.Source = source;

         //Set the description text in the textblock
         textBlockDescription.Text = text;
         // The caption is prefixed with two spaces.
         this.Title = "  " + caption;

         checkBoxDontShowAgain.Content = OdsResourceManager.Instance.GetString("DontShow");
      }

      private void RemoveCheckBox()
      {
         gridCheckBox.Visibility = Visibility.Collapsed;
         // The checkbox is collapsed and removed from grid2, so it takes no layout space.
         grid2.Children.Remove(gridCheckBox);
      }

      public static MessageBoxWithCheckmark GetMessageBox(string text, string caption, bool showCheckbox)
      {
         MessageBoxWithCheckmark mb = new MessageBoxWithCheckmark(text, caption);
         if (!showCheckbox)
         {
            mb.RemoveCheckBox();
         }
         return mb;
      }

      /// <summary>
      /// Show dialog box (modal)
      /// </summary>
      /// <param name="_owner">Owner window</param>
      public void ShowDialog(object _owner)
      {
         // If another dialog holds the shared flag, this returns at once without showing anything.
         if (Interlocked.CompareExchange(ref MessageBoxBase.dialogsShown, 1, 0) == 0)
         {
            try
            {
               this.JalvetroShowDialog(_owner);
               // Read after the modal call returns; a null IsChecked counts as unchecked.
               dontShow = checkBoxDontShowAgain.IsChecked == true;
            }
            finally
            {
               MessageBoxBase.dialogsShown = 0;
            }
         }
      }

      /// <summary>
      /// Shows modal dialog box
      /// </summary>
      public void Show()
      {
         // Calls the base modal ShowDialog directly, which skips the shared flag and leaves
         // DontShowChecked unchanged.
         this.ShowDialog();
      }

      // Close the dialog when the user clicks ok
      private void buttonOk_Click(object sender, RoutedEventArgs e)
      {
         // Setting DialogResult closes the modal window.
         this.DialogResult = true;
      }

      /// <summary>
      /// Is checkbox checked?
      /// </summary>
      public bool DontShowChecked
      {
         get { return dontShow; }
      }
   }
}
