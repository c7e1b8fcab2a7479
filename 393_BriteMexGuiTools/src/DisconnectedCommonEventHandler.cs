/*
 * Declares a void delegate, DisconnectedCommonEventHandler, taking a sender and plain EventArgs.
 */
using System;

namespace BriteMex.GuiTools
{
    public delegate void DisconnectedCommonEventHandler(object sender, EventArgs e);
}
