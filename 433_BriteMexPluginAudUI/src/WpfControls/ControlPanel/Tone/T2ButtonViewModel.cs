/*
 * View-model state for one button on the second tone panel. It holds the command argument and
 * signal output passed to the constructor, plus a symbol and symbol colour that are only set
 * later. All four values are stored through the base class's GetValue and SetValue.
 */
using System.Windows.Media;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone
{
    public class T2ButtonViewModel : ViewModelBase
    {
        public T2ButtonViewModel(CPCommandDescriptorArgument<object> commandValue, TSignalOutput signalOutputValue)
        {
            CommandValue = commandValue;
            SignalOutputValue = signalOutputValue;
        }

        /// <summary>
        /// Not set by the constructor, so it holds GetValue's unset result until it is assigned.
        /// </summary>
        public IEmfSymbolVM Symbol
        {
            get => GetValue<IEmfSymbolVM>();
            set => SetValue(value);
        }

        public CPCommandDescriptorArgument<object> CommandValue
        {
            get => GetValue<CPCommandDescriptorArgument<object>>();
            set => SetValue(value);
        }

        public TSignalOutput SignalOutputValue
        {
            get => GetValue<TSignalOutput>();
            set => SetValue(value);
        }

        public SolidColorBrush SymbolColor
        {
            get => GetValue<SolidColorBrush>();
            set => SetValue(value);
        }
    }
}
