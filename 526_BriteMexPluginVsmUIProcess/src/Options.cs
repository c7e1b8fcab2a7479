/*
 * Declares a public Options class with only an empty constructor.
 */
using System.Windows.Forms;

namespace BriteMex.Plugin.Vsm.UI.Process
{
	public class Options
	{
        public Options()
		{			
		}
	}
}
