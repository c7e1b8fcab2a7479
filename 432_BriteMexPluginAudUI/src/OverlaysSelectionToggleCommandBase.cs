/*
 * Base for overlay toggle commands: it takes tone view options but binds only their
 * OverlaySelection as the command object.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

// ReSharper disable once CheckNamespace
namespace BriteMex.Plugin.Aud.UI {
    abstract class OverlaysSelectionToggleCommandBase : Command<IOverlaySelection> {
        public OverlaysSelectionToggleCommandBase(IToneViewOptions options) : base(options.OverlaySelection) {}
    }
}
