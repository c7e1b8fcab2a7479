/*
 * Every value is a dependency property on a DependencyObject, so WPF bindings such as those in
 * LegendButtons see changes without extra notification code. Being a DependencyObject, an instance
 * is usable only on the thread that created it. The metadata has no change callbacks, so setting a
 * value runs no logic here. The parameterless constructor leaves every registered default. The
 * other constructor sets eleven values and leaves ChangeForeground, IsEnabled, CommentsReadOnly,
 * both tool tips, LegendDataWidth, ContainsData and PresentedDp at their defaults. Each CLR
 * property only wraps GetValue and SetValue.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Windows;
    using System.Windows.Media;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// What one legend line of an OAE screen shows and binds to (the DP and TE/SE legends derive
    /// from it): the curve, its number as shown, whether it is shown (Checked), highlighted or
    /// enabled, its colours, its comment and tool tips, and the commands its menu runs.
    /// </summary>
    public class LegendLineProperties : DependencyObject
    {
        /// <summary>
        /// Defaults to -1 rather than 0, so a line not yet given a curve id differs from curve 0.
        /// </summary>
        public static readonly DependencyProperty CurveIdProperty =
            DependencyProperty.Register("CurveId", typeof(int), typeof(LegendLineProperties), new UIPropertyMetadata(-1));

        /// <summary>
        /// The displayed number is a string kept apart from the int id, so its text can differ from
        /// CurveId.
        /// </summary>
        public static readonly DependencyProperty ShowCurveIdProperty =
            DependencyProperty.Register("ShowCurveId", typeof(string), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        public static readonly DependencyProperty CheckedProperty =
            DependencyProperty.Register("Checked", typeof(bool), typeof(LegendLineProperties), new UIPropertyMetadata(false));

        public static readonly DependencyProperty CurveMeasurementNameProperty =
            DependencyProperty.Register("CurveMeasurementName", typeof(string), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        /// <summary>
        /// A line built without ear data reports Ear.Left.
        /// </summary>
        public static readonly DependencyProperty EarProperty =
            DependencyProperty.Register("Ear", typeof(Ear), typeof(LegendLineProperties), new UIPropertyMetadata(Ear.Left));

        public static readonly DependencyProperty HighlightedProperty =
            DependencyProperty.Register("Highlighted", typeof(bool), typeof(LegendLineProperties), new UIPropertyMetadata(false));

        /// <summary>
        /// The default is Normal; the full constructor takes the weight from its caller.
        /// </summary>
        public static readonly DependencyProperty ChangedFontProperty =
            DependencyProperty.Register("ChangedFont", typeof(FontWeight), typeof(LegendLineProperties), new UIPropertyMetadata(FontWeights.Normal));

        /// <summary>
        /// Both brushes default to null until set.
        /// </summary>
        public static readonly DependencyProperty LegendColorProperty =
            DependencyProperty.Register("LegendColor", typeof(Brush), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        public static readonly DependencyProperty EarColorProperty =
            DependencyProperty.Register("EarColor", typeof(Brush), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        public static readonly DependencyProperty CurveCommentProperty =
            DependencyProperty.Register("CurveComment", typeof(string), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        /// <summary>
        /// The command target of the line. LegendButtons sends no command while it is null.
        /// </summary>
        public static readonly DependencyProperty CommandExecuterProperty =
            DependencyProperty.Register("CommandExecuter", typeof(Commands), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ChangeForegroundProperty =
            DependencyProperty.Register("ChangeForeground", typeof(Brush), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        /// <summary>
        /// The only flag whose default is true. It is this class's own property:
        /// LegendLineProperties is a DependencyObject, not a UIElement, so it has no built-in
        /// IsEnabled.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(LegendLineProperties), new UIPropertyMetadata(true));

        /// <summary>
        /// LegendButtons binds its comment box's IsReadOnly to this and skips saving while it is
        /// true.
        /// </summary>
        public static readonly DependencyProperty CommentsReadOnlyProperty =
            DependencyProperty.Register("CommentsReadOnly", typeof(bool), typeof(LegendLineProperties), new UIPropertyMetadata(false));

        /// <summary>
        /// Tool tip text of the comments button in LegendButtons.
        /// </summary>
        public static readonly DependencyProperty ShowCommentsToolTipProperty =
            DependencyProperty.Register("ShowCommentsToolTip", typeof(string), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        /// <summary>
        /// Tool tip text of the details button in LegendButtons.
        /// </summary>
        public static readonly DependencyProperty ShowDetailsToolTipProperty =
            DependencyProperty.Register("ShowDetailsToolTip", typeof(string), typeof(LegendLineProperties), new UIPropertyMetadata(null));

        /// <summary>
        /// The default must be the double 0.0: DependencyProperty.Register rejects a default value
        /// whose type differs from the property type, so an int 0 would fail at registration.
        /// </summary>
        public static readonly DependencyProperty LegendDataWidthProperty =
            DependencyProperty.Register("LegendDataWidth", typeof(double), typeof(LegendLineProperties), new UIPropertyMetadata(0.0));

        /// <summary>
        /// default(DpType) is the enum value numbered zero.
        /// </summary>
        public static readonly DependencyProperty PresentedDpProperty =
            DependencyProperty.Register("PresentedDp", typeof(DpType), typeof(LegendLineProperties), new UIPropertyMetadata(default(DpType)));

        /// <summary>
        /// Whether the line holds a curve; the DP legend line sets it as its curve is set, the SE view reads it.
        /// </summary>
        public static readonly DependencyProperty ContainsDataProperty =
            DependencyProperty.Register("ContainsData", typeof(bool), typeof(LegendLineProperties), new UIPropertyMetadata(false));

        /// <summary>
        /// Keeps all registered defaults, as listed on the fields above.
        /// </summary>
        public LegendLineProperties()
        {
        }

        /// <summary>
        /// Order of arguments matters: curveVisibility goes to Checked, and isHighlighted goes to
        /// Highlighted.
        /// </summary>
        public LegendLineProperties(int curveId, string showCurveId, bool curveVisibility, string curveMeasurementName, Ear ear, bool isHighlighted,
            FontWeight changedFont, Brush legendColor, Brush earColor, string curveComment, Commands commandExecuter)
        {
            CurveId = curveId;
            ShowCurveId = showCurveId;
            Checked = curveVisibility;
            CurveMeasurementName = curveMeasurementName;
            Ear = ear;
            Highlighted = isHighlighted;
            ChangedFont = changedFont;
            LegendColor = legendColor;
            EarColor = earColor;
            CurveComment = curveComment;
            CommandExecuter = commandExecuter;
        }

        public int CurveId
        {
            // The cast cannot fail, because SetValue accepts only values of the registered type.
            get { return (int)GetValue(CurveIdProperty); }
            set { SetValue(CurveIdProperty, value); }
        }

        public string ShowCurveId
        {
            get { return (string)GetValue(ShowCurveIdProperty); }
            set { SetValue(ShowCurveIdProperty, value); }
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public string CurveMeasurementName
        {
            get { return (string)GetValue(CurveMeasurementNameProperty); }
            set { SetValue(CurveMeasurementNameProperty, value); }
        }

        public Ear Ear
        {
            get { return (Ear)GetValue(EarProperty); }
            set { SetValue(EarProperty, value); }
        }

        public bool Highlighted
        {
            get { return (bool)GetValue(HighlightedProperty); }
            set { SetValue(HighlightedProperty, value); }
        }

        public FontWeight ChangedFont
        {
            get { return (FontWeight)GetValue(ChangedFontProperty); }
            set { SetValue(ChangedFontProperty, value); }
        }

        public Brush LegendColor
        {
            get { return (Brush)GetValue(LegendColorProperty); }
            set { SetValue(LegendColorProperty, value); }
        }

        public Brush EarColor
        {
            get { return (Brush)GetValue(EarColorProperty); }
            set { SetValue(EarColorProperty, value); }
        }

        /// <summary>
        /// LegendButtons reads this when its comments popup opens. It does not write it back; it
        /// sends SetCurveCommentsCommand instead.
        /// </summary>
        public string CurveComment
        {
            get { return (string)GetValue(CurveCommentProperty); }
            set { SetValue(CurveCommentProperty, value); }
        }

        public Commands CommandExecuter
        {
            get { return (Commands)GetValue(CommandExecuterProperty); }
            set { SetValue(CommandExecuterProperty, value); }
        }

        public Brush ChangeForeground
        {
            get { return (Brush)GetValue(ChangeForegroundProperty); }
            set { SetValue(ChangeForegroundProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public bool CommentsReadOnly
        {
            get { return (bool)GetValue(CommentsReadOnlyProperty); }
            set { SetValue(CommentsReadOnlyProperty, value); }
        }

        public string ShowCommentsToolTip
        {
            get { return (string)GetValue(ShowCommentsToolTipProperty); }
            set { SetValue(ShowCommentsToolTipProperty, value); }
        }

        public string ShowDetailsToolTip
        {
            get { return (string)GetValue(ShowDetailsToolTipProperty); }
            set { SetValue(ShowDetailsToolTipProperty, value); }
        }

        public double LegendDataWidth
        {
            get { return (double)GetValue(LegendDataWidthProperty); }
            set { SetValue(LegendDataWidthProperty, value); }
        }

        public bool ContainsData
        {
            get { return (bool)GetValue(ContainsDataProperty); }
            set { SetValue(ContainsDataProperty, value); }
        }

        public DpType PresentedDp
        {
            get { return (DpType)GetValue(PresentedDpProperty); }
            set { SetValue(PresentedDpProperty, value); }
        }
    }
}
