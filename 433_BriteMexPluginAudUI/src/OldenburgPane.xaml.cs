using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

   /// <summary>
   /// Interaction logic for ControlPanelOldenburg.xaml
   /// </summary>
   public sealed partial class ControlPanelOldenburg
   {
      public ControlPanelOldenburg()
      {
         InitializeComponent();

         MolmTest[] molmTests = LazySingletonBase<MolmAppHandler>.Instance.GetInstalledTests(AudService.Instance.DeviceNameForOldenburg);

         // Tests are shown sorted by button text, with the SETTINGS entry kept out so it can be
         // placed after them.
         var y = from molmTest in molmTests where molmTest.NickName != "SETTINGS" orderby molmTest.ButtonText select molmTest;

         // With the simulator button as the only child, the count is 1 and tests start at index 0,
         // so they are inserted above it and the simulator stays last.
         int indx = StackPanel_2.Children.Count > 0 ? StackPanel_2.Children.Count - 1 : 0;
         foreach (MolmTest t in y)
         {
            AddButton(t, indx++);
         }

         var settings = from molmTest in molmTests where molmTest.NickName == "SETTINGS" select molmTest;
         // SETTINGS goes right after the last test; if no SETTINGS test is installed, AddButton
         // ignores the null and nothing is added.
         AddButton(settings.ElementAtOrDefault(0), indx);

         if (!Settings.Default.EnableOldenburgSimulatorApp)
         {
            buttonSimulator.Visibility = Visibility.Hidden;
         }

         // Sets the expanders once from the current state so the panel is right before any state
         // change arrives.
         UpdateConnectionState(ConnectionState);
      }

      /// <summary>Update visible connection state.</summary>
      protected override void UpdateConnectionState(ConnectionState newConnectionState)
      {
         // Exactly one expander is visible for each of the three states.
         connectionExpander.Visibility = newConnectionState == ConnectionState.Disconnected ? Visibility.Visible : Visibility.Collapsed;
         connectingExpander.Visibility = newConnectionState == ConnectionState.Connecting ? Visibility.Visible : Visibility.Collapsed;
         testsExpander.Visibility = newConnectionState == ConnectionState.Connected ? Visibility.Visible : Visibility.Collapsed;
      }

      private void AddButton(MolmTest mt, int indx)
      {
         // A null test, such as a missing SETTINGS entry, adds no button.
         if (mt == null) return;

         TestButtonControl bt = new TestButtonControl();
         // The full text stays in the tooltip. Text of up to 26 characters is kept whole; longer
         // text is cut to 24 plus "...", so the shortest cut result is 27 characters.
         bt.Title = TruncateString(mt.ButtonText, 24);
         bt.ImageSource = mt.ImagePath;
         // The nickname in Tag is what the click handler passes on to start the test.
         bt.Tag = mt.NickName;
         bt.Click += testButton_Click;
         bt.ToolTip = mt.ButtonText;
         Style style = (Style)FindResource("TestButton");
         bt.Style = style;
         StackPanel_2.Children.Insert(indx, bt);
      }

      private static string TruncateString(string inStr, int length)
      {
         if (inStr.Length < length + 3)
         {
            return inStr;
         }

         return inStr.Substring(0, length) + "...";
      }

      private void testButton_Click(object sender, RoutedEventArgs e)
      {
         if (!(sender is Button mt)) return;

         LazySingletonBase<MolmAppHandler>.Instance.CreateMolmTest((string)mt.Tag, AudService.Instance.DeviceNameForOldenburg);
      }
   }
}
