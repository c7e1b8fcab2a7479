using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.UI.Pediatric
{
    /// <summary>
    /// The right-click menu of the pediatric speech detection graph: the common entries and the
    /// deletion of the chosen point (the view handles no other point action here).
    /// </summary>
    public class SdtContextMenu : PediatricContextMenuBase
    {
        protected override IEnumerable<Tuple<string, AudiogramContextMenu.MenuAction>> PointActions()
        {
            yield return Tuple.Create("Delete point", AudiogramContextMenu.MenuAction.DeletePoint);
        }
    }
}
