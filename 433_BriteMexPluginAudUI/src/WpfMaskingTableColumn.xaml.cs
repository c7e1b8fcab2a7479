using System;
using System.Windows;

namespace BriteMex.Plugin.Aud.UI;

/// <summary>
/// Interaction logic for WpfMaskingTableColumn.xaml.
/// 오디오그램 그래프에서 마스킹이 있거나 관련 수치가 측정된 모산도에만 표시되는 컨트롤이다.
/// </summary>
public partial class WpfMaskingTableColumn {
    /// <summary>
    /// InitializeComponent must run first so the named labels exist before use.
    /// </summary>
    public WpfMaskingTableColumn() {
        InitializeComponent();
    }

    #region props

    /// <summary>
    /// Masking 정보를 가져온다.
    /// </summary>
    internal Tuple<SFrequency, SFrequency?, SFrequency?, SFrequency?, SFrequency?> MaskingData {
        // The cast yields null until a value is set, so callers must handle a missing tuple.
        get => (Tuple<SFrequency, SFrequency?, SFrequency?, SFrequency?, SFrequency?>) GetValue(MaskingDataProperty);
        set => SetValue(MaskingDataProperty, value);
    }

    /// <summary>
    /// Registered with empty metadata, so the default is null and no change callback runs; setting
    /// MaskingData does not by itself refresh the four labels.
    /// </summary>
    public static readonly DependencyProperty MaskingDataProperty =
        DependencyProperty.Register("MaskingData", typeof(Tuple<SFrequency, SFrequency?, SFrequency?, SFrequency?, SFrequency?>), typeof(WpfMaskingTableColumn), new PropertyMetadata());

    /// <summary>
    /// 오디오그램 그래프에서 각 Masking 정보 표가 몇 번째 위치에 있던 Column인지 알려준다.
    /// </summary>
    public int Index { get; set; }

    #endregion
}
