using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.Pediatric
{
    /// <summary>
    /// The right-click menu of a pediatric graph: the symbols under the mouse (one is chosen), the
    /// level and masking of the chosen point, the point actions of the derived menu, and the
    /// delete actions of the response group under the mouse. When the menu closes, the view reads
    /// Action (None when nothing was clicked) and the chosen point's MeasCond, TonePoint, Level_dB,
    /// Masking_dB and DeleteSpecificResponseIndex.
    /// </summary>
    public abstract class PediatricContextMenuBase : ContextMenu
    {
        // Intensities in tenths of a dB; this marks "no value" (as the view's NoAudValue).
        private const short NoValue = -32767;

        private readonly List<Tuple<WpfSymbolPoint, ITonePoint, IMeasCond>> _symbols = new List<Tuple<WpfSymbolPoint, ITonePoint, IMeasCond>>();
        private readonly List<MenuItem> _symbolItems = new List<MenuItem>();
        private readonly List<MenuItem> _responseItems = new List<MenuItem>();
        private readonly List<MenuItem> _pointItems = new List<MenuItem>();
        private readonly MenuItem _deleteResponsesItem;
        private readonly MenuItem _deleteLastResponseItem;
        private readonly TextBox _levelBox = new TextBox { MinWidth = 50 };
        private readonly TextBox _maskingBox = new TextBox { MinWidth = 50 };
        private readonly Separator _symbolSeparator = new Separator();
        private int _symbolSelectedIndex = -1;

        protected PediatricContextMenuBase()
        {
            Items.Add(_symbolSeparator);
            Items.Add(new MenuItem { Header = LabeledBox("Level (dB)", _levelBox), StaysOpenOnClick = true });
            Items.Add(new MenuItem { Header = LabeledBox("Masking (dB)", _maskingBox), StaysOpenOnClick = true });
            foreach (var pointAction in PointActions())
            {
                _pointItems.Add(AddActionItem(pointAction.Item1, pointAction.Item2));
            }
            Items.Add(new Separator());
            _deleteResponsesItem = AddActionItem("Delete responses", AudiogramContextMenu.MenuAction.DeleteResponseCluster);
            _deleteLastResponseItem = AddActionItem("Delete last response", AudiogramContextMenu.MenuAction.DeleteLastResponse);

            // Each opening starts with no action chosen; handlers added by the view run after this.
            Opened += (sender, e) => Action = AudiogramContextMenu.MenuAction.None;
        }

        /// <summary>The point actions of this menu (text, action), below the level boxes.</summary>
        protected abstract IEnumerable<Tuple<string, AudiogramContextMenu.MenuAction>> PointActions();

        public AudiogramContextMenu.MenuAction Action { get; private set; }

        /// <summary>The measurement condition of the chosen symbol (null when none is chosen).</summary>
        public IMeasCond MeasCond
        {
            get { return _symbolSelectedIndex >= 0 ? _symbols[_symbolSelectedIndex].Item3 : null; }
        }

        /// <summary>The point of the chosen symbol (null when none is chosen).</summary>
        public ITonePoint TonePoint
        {
            get { return _symbolSelectedIndex >= 0 ? _symbols[_symbolSelectedIndex].Item2 : null; }
        }

        /// <summary>The level typed in (dB); NaN when the box holds no number.</summary>
        public double Level_dB
        {
            get { return ParseDb(_levelBox.Text); }
        }

        /// <summary>The masking level typed in (dB); NaN when the box holds no number.</summary>
        public double Masking_dB
        {
            get { return ParseDb(_maskingBox.Text); }
        }

        /// <summary>The index, in the response group, of the response chosen for deletion.</summary>
        public int DeleteSpecificResponseIndex { get; private set; }

        /// <summary>
        /// The chosen symbol (-1: none). Choosing one puts its level and masking into the boxes
        /// and enables the point actions.
        /// </summary>
        public int SymbolSelectedIndex
        {
            get { return _symbolSelectedIndex; }
            set
            {
                _symbolSelectedIndex = value >= 0 && value < _symbols.Count ? value : -1;
                for (int i = 0; i < _symbolItems.Count; i++)
                {
                    _symbolItems[i].IsChecked = i == _symbolSelectedIndex;
                }
                var point = TonePoint;
                _levelBox.Text = point != null ? DbText(point.Intensity1) : string.Empty;
                _maskingBox.Text = point != null ? DbText(point.Intensity2) : string.Empty;
                foreach (var item in _pointItems)
                {
                    item.IsEnabled = _symbolSelectedIndex >= 0;
                }
            }
        }

        /// <summary>Enables the delete actions of the response group.</summary>
        public bool EnableResponseMenuItems
        {
            set
            {
                _deleteResponsesItem.IsEnabled = value;
                _deleteLastResponseItem.IsEnabled = value;
                foreach (var item in _responseItems)
                {
                    item.IsEnabled = value;
                }
            }
        }

        public void ClearSymbols()
        {
            foreach (var item in _symbolItems)
            {
                Items.Remove(item);
            }
            _symbolItems.Clear();
            _symbols.Clear();
            foreach (var item in _responseItems)
            {
                Items.Remove(item);
            }
            _responseItems.Clear();
            SymbolSelectedIndex = -1;
        }

        public void AddSymbol(Tuple<WpfSymbolPoint, ITonePoint, IMeasCond> symbol)
        {
            InsertSymbol(_symbols.Count, symbol);
        }

        /// <summary>Puts a symbol first (the live stimulus the view offers).</summary>
        public void InsertNewSymbol(Tuple<WpfSymbolPoint, ITonePoint, IMeasCond> symbol)
        {
            InsertSymbol(0, symbol);
        }

        /// <summary>Adds one delete entry per response of the group under the mouse.</summary>
        public void AddPediatricResponse(UiPediatricResponse response)
        {
            for (int i = 0; i < response.Responses.Count; i++)
            {
                int index = i;
                var item = new MenuItem { Header = string.Format(CultureInfo.CurrentCulture, "Delete response {0} ({1})", i + 1, response.Responses[i].Type) };
                item.Click += (sender, e) =>
                {
                    DeleteSpecificResponseIndex = index;
                    Action = AudiogramContextMenu.MenuAction.DeleteSpecificResponse;
                };
                _responseItems.Add(item);
                Items.Add(item);
            }
        }

        private void InsertSymbol(int index, Tuple<WpfSymbolPoint, ITonePoint, IMeasCond> symbol)
        {
            var point = symbol.Item2;
            var item = new MenuItem
            {
                Header = string.Format(CultureInfo.CurrentCulture, "{0} Hz, {1} dB", point.Freq1, DbText(point.Intensity1)),
                IsCheckable = true,
                StaysOpenOnClick = true
            };
            item.Click += (sender, e) => SymbolSelectedIndex = _symbolItems.IndexOf((MenuItem)sender);
            _symbols.Insert(index, symbol);
            _symbolItems.Insert(index, item);
            Items.Insert(index, item);
        }

        private MenuItem AddActionItem(string text, AudiogramContextMenu.MenuAction action)
        {
            var item = new MenuItem { Header = text };
            item.Click += (sender, e) => Action = action;
            Items.Add(item);
            return item;
        }

        private static StackPanel LabeledBox(string text, TextBox box)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Label { Content = text, MinWidth = 90 });
            panel.Children.Add(box);
            return panel;
        }

        private static string DbText(short tenths)
        {
            return tenths == NoValue ? string.Empty : (tenths / 10.0).ToString(CultureInfo.CurrentCulture);
        }

        private static double ParseDb(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : double.NaN;
        }
    }
}
