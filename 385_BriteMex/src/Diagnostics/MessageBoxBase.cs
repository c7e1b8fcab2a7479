/*
 * Holds the process-wide flag that the diagnostic dialogs share so only one shows at a time.
 */
using System.CodeDom.Compiler;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;


namespace BriteMex.Diagnostics
{
    public class MessageBoxBase
    {
        public static int dialogsShown = 0;
    }
}
