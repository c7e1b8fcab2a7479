/*
 * Code-behind for a speech scoring view: it turns clicks, hover and context-menu actions on
 * top-line and bottom-line word labels and buttons into view-model calls (ToggleScore, Play,
 * ChangePhonemeScore, MakeScoreUndefined), and scrolls the list so the current line stays in view.
 * Each handler reads the target LineOfTextItem or LineOfText from the sender's Tag and returns
 * quietly when the sender or tag has the wrong type. Actions are gated by live speech for the top
 * line and by ShowTestedLists for the bottom lines. Phoneme-score menus are rebuilt on every
 * opening from a shared XAML resource menu, with one numbered entry per possible score.
 */
#region Using

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.GuiTools;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.GeneralScoreControlNs;

#endregion

namespace BriteMex.Plugin.Aud.UI
{
  [SuppressMessage("Microsoft.Maintainability",
      "CA1506:AvoidExcessiveClassCoupling")]
  public partial class SpeechScoreControl : MeasureControl.MeasureControl
  {
    #region Private Fields

    /// <summary>
    /// Assigned once in the constructor from DataContext, so every handler works against whatever
    /// view model the XAML created.
    /// </summary>
    private readonly SpeechScoreControlViewModel viewModel;

    /// <summary>
    /// Cache for the ScrollViewer property; it stays null until a descendant ScrollViewer is found.
    /// </summary>
    private ScrollViewer scrollViewer;

    #endregion

    #region Internal Properties

    /// <summary>
    /// When true, bottom-line clicks, one-click play on hover and bottom-line context menus are all
    /// suppressed.
    /// </summary>
    internal bool ShowTestedLists;

    #endregion

    public SpeechScoreControl()
    {
      InitializeComponent();
      // Must follow InitializeComponent, because the XAML is what assigns DataContext; a
      // DataContext of another type makes this cast throw.
      viewModel = (SpeechScoreControlViewModel)DataContext;
    }

    /// <summary>
    /// Top-line word click toggles that word's score, but not while live speech is in use.
    /// </summary>
    private void TopLineItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      var label = sender as Label;
      if (label == null)
      {
        return;
      }

      if (SpeechTestHandler.Instance.UsingLiveSpeech)
      {
        return;
      }

      var item = label.Tag as LineOfTextItem;
      if (item != null)
      {
        viewModel.ToggleScore(item);
      }
    }

    /// <summary>
    /// Scores the whole top line as Correct.
    /// </summary>
    private void TopLine_CorrectClick(object sender, RoutedEventArgs e)
    {
      viewModel.ScoreTopLine(ScoreState.Correct, null);
    }

    #region Bottom Line

    /// <summary>
    /// Same toggle as the top line, but gated by ShowTestedLists instead of by live speech.
    /// </summary>
    private void BottomLineOfTextItem_MouseLeftButtonDown(
        object sender, MouseButtonEventArgs e)
    {
      if (ShowTestedLists)
      {
        return;
      }

      var label = sender as Label;
      if (label == null)
      {
        return;
      }

      var item = label.Tag as LineOfTextItem;
      if (item != null)
      {
        viewModel.ToggleScore(item);
      }
    }

    private void BottomLineOfTextItem_ChangeScore(object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem == null)
      {
        return;
      }

      var item = menuItem.Tag as LineOfTextItem;
      if (item != null)
      {
        viewModel.ToggleScore(item);
      }
    }

    /// <summary>
    /// Plays from the item's parent line index; differs from BottomLineOfTextItem_PlayItem only by
    /// passing false instead of true.
    /// </summary>
    private void BottomLineOfTextItem_PlayFromHere(object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem == null)
      {
        return;
      }

      LineOfTextItem item = menuItem.Tag as LineOfTextItem;
      if (item == null)
      {
        return;
      }

      LineOfText line = item.Parent;
      if (line == null)
      {
        return;
      }

      viewModel.Play(line.Index, false);
    }

    private void BottomLineOfTextItem_PlayItem(object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem == null)
      {
        return;
      }

      LineOfTextItem item = menuItem.Tag as LineOfTextItem;
      if (item == null)
      {
        return;
      }

      LineOfText line = item.Parent;
      if (line == null)
      {
        return;
      }

      viewModel.Play(line.Index, true);
    }

    /// <summary>
    /// The Tag is the (line, score) tuple that BottomLineOfTextItem_ContextMenuOpening attaches to
    /// each generated entry, so the chosen number is passed straight on as the line's phoneme
    /// score.
    /// </summary>
    private void BottomLineOfTextItem_PhonemeClick(object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem == null)
      {
        return;
      }

      var pair = menuItem.Tag as Tuple<LineOfText, int>;
      if (pair == null)
      {
        return;
      }

      LineOfText line = pair.Item1;
      if (line == null)
      {
        return;
      }

      int score = pair.Item2;
      viewModel.ChangePhonemeScore(line, score);
    }

    /// <summary>
    /// Works on the whole parent line, passing null to ChangePhonemeScore, whereas the
    /// items-identified variant below acts on the single item through MakeScoreUndefined.
    /// </summary>
    private void BottomLineOfTextItem_IgnorePhonemeScoreClick_ItemsNotIdentified(
        object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem == null)
      {
        return;
      }

      LineOfTextItem item = menuItem.Tag as LineOfTextItem;
      if (item == null)
      {
        return;
      }

      LineOfText line = item.Parent;
      if (line == null)
      {
        return;
      }

      viewModel.ChangePhonemeScore(line, null);
    }

    private void BottomLineOfTextItem_IgnorePhonemeScoreClick_ItemsIdentified(object sender, RoutedEventArgs e)
    {
      var menuItem = sender as MenuItem;
      if (menuItem == null)
      {
        return;
      }

      var item = menuItem.Tag as LineOfTextItem;
      if (item != null)
      {
        viewModel.MakeScoreUndefined(item);
      }
    }

    /// <summary>
    /// Plays only when EnableOneClickPlay is set, which the MouseEnter handler below does on hover
    /// and the MouseLeave handler clears, so a click counts only while the pointer is over the
    /// button; lines used by lip reading are excluded at every step.
    /// </summary>
    private void BottomLineOfTextButton_Click(object sender, RoutedEventArgs e)
    {
      if (ShowTestedLists)
      {
        return;
      }

      var button = sender as Button;
      if (button == null)
      {
        return;
      }

      var item = button.Tag as LineOfText;

      // Just double-checking...
      if (item == null || item.IsUsedByLipRead || !item.EnableOneClickPlay)
      {
        return;
      }

      viewModel.Play(item.Index, true);
    }

    private void BottomLineOfTextButton_MouseEnter(object sender, MouseEventArgs e)
    {
      if (ShowTestedLists)
      {
        return;
      }

      var button = sender as Button;
      if (button == null)
      {
        return;
      }

      var item = button.Tag as LineOfText;
      if (item == null || item.IsUsedByLipRead)
      {
        return;
      }

      item.EnableOneClickPlay = true;
    }

    private void BottomLineOfTextButton_MouseLeave(object sender, MouseEventArgs e)
    {
      DisableOneClickPlay(sender);
    }

    /// <summary>
    /// Not gated by ShowTestedLists, so a flag set on hover is still cleared on leave even if
    /// ShowTestedLists became true in between.
    /// </summary>
    private void DisableOneClickPlay(object sender)
    {
      var button = sender as Button;
      if (button == null)
      {
        return;
      }

      var item = button.Tag as LineOfText;
      if (item == null || item.IsUsedByLipRead)
      {
        return;
      }

      item.EnableOneClickPlay = false;
    }

    #endregion

    #region Helper Properties

    /// <summary>
    /// Searches for a descendant ScrollViewer lazily on first use and caches it; if none is found
    /// yet, null is returned and the search repeats on the next access.
    /// </summary>
    private ScrollViewer ScrollViewer
    {
      get
      {
        if (scrollViewer != null)
        {
          return scrollViewer;
        }

        scrollViewer =
            WpfUtil.GetDescendantByType(this, typeof(ScrollViewer))
            as ScrollViewer;
        return scrollViewer;
      }
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Pre-order depth-first search: each child is tested, then searched into, before its next
    /// sibling, so the first ItemsControl below obj is returned; obj itself is never tested.
    /// </summary>
    private ItemsControl findInnerItemsControl(DependencyObject obj)
    {
      ItemsControl control = null;
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(obj, i);
        control = child as ItemsControl;

        if (control != null)
        {
          return control;
        }

        DependencyObject descendant = findInnerItemsControl(child);

        if (descendant != null)
        {
          return (ItemsControl)descendant;
        }
      }
      return null;
    }

    #endregion

    #region Auto Scroll

    /// <remarks>
    /// Reset means that we should go to the beginning.
    /// </remarks>
    internal void PossiblyScroll(int newLotIndex)
    {
      // Index 0 means a reset, so jump straight to the top rather than locating a container.
      if (newLotIndex == 0)
      {
        ScrollViewer.ScrollToTop();
        return;
      }

      ItemsControl itemsControl = findInnerItemsControl(outerSentenceItemsControl);
      if (itemsControl == null)
      {
        return;
      }

      int index;
      // Looks one line ahead when there is one, so the upcoming line is visible too; e.g.
      // newLotIndex 3 with 10 items gives index 4, while newLotIndex 9 with 10 items fails 10 < 10
      // and stays 9.
      if (newLotIndex + 1 < itemsControl.Items.Count && newLotIndex >= 1)
      {
        index = newLotIndex + 1;
      }
      else
      {
        index = newLotIndex;
      }

      // ContainerFromIndex yields null when no container has been generated for that index, in
      // which case no scrolling happens.
      var item = itemsControl.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement;
      if (item == null)
      {
        return;
      }

      item.BringIntoView();
    }

    #endregion

    /// <summary>
    /// Context menu on a top-line word: suppressed for phoneme-scorable top lines, during live
    /// speech, or when the item or its parent is missing; if the parent's items are identified, the
    /// label's menu is swapped for the AllCorrect resource, otherwise the menu it already has is
    /// kept.
    /// </summary>
    private void TopLineItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      if (viewModel.TopLine.IsScorableWithPhonemes || SpeechTestHandler.Instance.UsingLiveSpeech)
      {
        e.Handled = true;
        return;
      }

      var label = sender as Label;
      if (label == null)
      {
        return;
      }

      var item = label.Tag as LineOfTextItem;
      if (item == null || item.Parent == null)
      {
        e.Handled = true;
        return;
      }

      if (item.Parent.AreItemsIdentified)
      {
        label.ContextMenu = (ContextMenu)Resources["topLineContextMenu_AllCorrect"];
      }
    }

    /// <summary>
    /// Picks a bottom-line menu in priority order: the items-identified phoneme menu for
    /// individually scorable items, the word menu for lines not scorable with phonemes, and
    /// otherwise the phoneme menu filled with numbered score entries.
    /// </summary>
    private void BottomLineOfTextItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      var label = sender as Label;
      if (label == null)
      {
        return;
      }

      var item = label.Tag as LineOfTextItem;
      if (item == null || item.Parent == null)
      {
        e.Handled = true;
        return;
      }

      if (ShowTestedLists)
      {
        e.Handled = true;
        return;
      }

      if (item.IsIndividuallyScorable)
      {
        label.ContextMenu =
            (ContextMenu)Resources["lineOfTextItem_ContextMenu_PhonemeScoring_ItemsIdentified"];
        return;
      }

      // Plain and simple
      if (!item.Parent.IsScorableWithPhonemes)
      {
        label.ContextMenu =
            (ContextMenu)Resources["lineOfTextItem_ContextMenu_WordScoring"];
        return;
      }

      // The same resource menu is reused on every opening, so entries generated by earlier
      // openings are removed first to keep them from accumulating.
      PrunePhonemeContextMenu();

      label.ContextMenu =
          (ContextMenu)Resources["lineOfTextItem_ContextMenu_PhonemeScoring_ItemsNotIdentified"];

      // Counting down while inserting at position 0 leaves the entries ascending at the top; e.g.
      // a count of 3 inserts 3, 2, 1 and 0 in turn, giving 0, 1, 2, 3 above the static entries,
      // that is count + 1 entries.
      for (int i = item.Parent.ScorablePhonemeCount; i >= 0; i--)
      {
        var menuItem = new MenuItem();
        menuItem.Tag = new Tuple<LineOfText, int>(item.Parent, i);
        menuItem.Header = IntToStringResource(i);
        menuItem.Icon = IntToImage(i);
        menuItem.Click += BottomLineOfTextItem_PhonemeClick;
        label.ContextMenu.Items.Insert(0, menuItem);
      }
    }

    /// <summary>
    /// Maps 0 to 9 to the localized number word used as the menu header; any other value gives
    /// null.
    /// </summary>
    private static string IntToStringResource(int i)
    {
      if (i == 0)
      {
        return AudStringResources.Zero;
      }

      if (i == 1)
      {
        return AudStringResources.One;
      }

      if (i == 2)
      {
        return AudStringResources.Two;
      }

      if (i == 3)
      {
        return AudStringResources.Three;
      }

      if (i == 4)
      {
        return AudStringResources.Four;
      }

      if (i == 5)
      {
        return AudStringResources.Five;
      }

      if (i == 6)
      {
        return AudStringResources.Six;
      }

      if (i == 7)
      {
        return AudStringResources.Seven;
      }

      if (i == 8)
      {
        return AudStringResources.Eight;
      }

      if (i == 9)
      {
        return AudStringResources.Nine;
      }

      return null;
    }

    /// <summary>
    /// The pictures are this assembly's (Res/*.bmp). IntToImagePath returns null outside 0 to 9,
    /// and the Uri constructor then throws.
    /// </summary>
    private static System.Windows.Controls.Image IntToImage(int i)
    {
      var image = new System.Windows.Controls.Image
      {
        Height = 17,
        Width = 17,
        Stretch = Stretch.Uniform
      };
      // UriSource must be set between BeginInit and EndInit so the bitmap is loaded from that path
      // when initialization ends.
      var destination = new BitmapImage();
      destination.BeginInit();
      string str = IntToImagePath(i);
      destination.UriSource = new Uri(str, UriKind.Relative);
      destination.EndInit();
      image.Source = destination;
      return image;
    }

    /// <summary>
    /// Relative component paths to bitmaps packed in the named assembly, one per digit 0 to 9.
    /// </summary>
    private static string IntToImagePath(int i)
    {
      if (i == 0)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/zero.bmp";
      }

      if (i == 1)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/one.bmp";
      }

      if (i == 2)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/two.bmp";
      }

      if (i == 3)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/three.bmp";
      }

      if (i == 4)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/four.bmp";
      }

      if (i == 5)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/five.bmp";
      }

      if (i == 6)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/six.bmp";
      }

      if (i == 7)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/seven.bmp";
      }

      if (i == 8)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/eight.bmp";
      }

      if (i == 9)
      {
        return "/BriteMex.Plugin.Aud.UI.Wpf;component/Res/nine.bmp";
      }

      return null;
    }

    private void PrunePhonemeContextMenu()
    {
      var menu = (ContextMenu)Resources["lineOfTextItem_ContextMenu_PhonemeScoring_ItemsNotIdentified"];
      // ToList takes a snapshot because removing from menu.Items while enumerating it directly
      // would invalidate the enumerator; only generated phoneme entries are removed, and the
      // static entries stay.
      foreach (MenuItem menuItem in menu.Items.Cast<object>().Where(IsPhonemeItem).ToList())
      {
        menu.Items.Remove(menuItem);
      }
    }

    /// <summary>
    /// Generated phoneme entries are recognized solely by their Tuple&lt;LineOfText, int&gt; tag,
    /// so static menu items must not use that tag type.
    /// </summary>
    private static bool IsPhonemeItem(object o)
    {
      var menuItem = o as MenuItem;
      if (menuItem == null)
      {
        return false;
      }

      return menuItem.Tag is Tuple<LineOfText, int>;
    }
  }
}
