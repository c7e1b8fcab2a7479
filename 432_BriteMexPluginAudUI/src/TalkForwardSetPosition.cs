/*
 * Copies TalkForwardStartPosition into the view options' talk forward dialog position. Set the
 * property before Execute, otherwise Point.Empty (0,0) is stored.
 */
using System.Drawing;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI {
    class TalkForwardSetPosition : Command<IGeneralViewOptions> {
        public TalkForwardSetPosition(IGeneralViewOptions options) : base(options) { }

        public System.Drawing.Point TalkForwardStartPosition { get; set; }

        public override void Execute() {
            cmdObject.TalkForwardDialogPosition = TalkForwardStartPosition;
        }
    }
}
