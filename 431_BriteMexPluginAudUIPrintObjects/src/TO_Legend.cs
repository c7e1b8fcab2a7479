/*
 * Concrete legend print object; all of its behaviour comes unchanged from LegendBase.
 */
using System.Windows.Forms;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class TO_Legend : LegendBase
    {
        public TO_Legend()
        {

        }

    }
}
