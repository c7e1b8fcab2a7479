/*
 * Defines the delegate and event arguments for a named command. The name can travel with an
 * untyped tag and one more value: a store flag, a start point or an integer level setting.
 */
using System;
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The handler of a named command raised by a view or box (430, 433) for its test screen.
    /// </summary>
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    #region "CommandEventArgs"

    [Serializable]
    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string commandName)
        {
            CommandName = commandName;
        }

        public CommandEventArgs(string commandName, object tag, bool store)
        {
            CommandName = commandName;
            Tag = tag;
            Store = store;
        }

        /// <summary>
        /// Each overload fills only its own extras, so the others keep their defaults: Store false,
        /// TalkForwardStartPosition Point.Empty and TalkForwardTransducerSetting 0. All properties
        /// can still be set after construction.
        /// </summary>
        public CommandEventArgs(string commandName, object tag) : this(commandName)
        {
            Tag = tag;
        }

        public CommandEventArgs(string commandName, object tag, Point point) : this(commandName)
        {
            Tag = tag;
            TalkForwardStartPosition = point;
        }

        public CommandEventArgs(string commandName, object tag, int levelSetting) : this(commandName)
        {
            Tag = tag;
            TalkForwardTransducerSetting = levelSetting;
        }

        public string CommandName { get; set; }
        public object Tag { get; set; }
        public bool Store { get; set; }
        public Point TalkForwardStartPosition { get; set; }
        public int TalkForwardTransducerSetting { get; set; }
    }
}
#endregion
