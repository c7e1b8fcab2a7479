using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.UI.Pediatric
{
    /// <summary>
    /// The right-click menu of the pediatric tone audiogram: besides the common entries, the
    /// chosen point's level can be changed, a no-response or at-limit point stored at the typed
    /// level, and the point or its whole curve deleted.
    /// </summary>
    public class AudiogramContextMenu : PediatricContextMenuBase
    {
        /// <summary>What the user chose in the menu (the speech menu uses the same values).</summary>
        public enum MenuAction
        {
            None,
            LevelChanged,
            InsertNoResponse,
            InsertResponseAtLimit,
            DeletePoint,
            DeleteCurve,
            DeleteResponseCluster,
            DeleteLastResponse,
            DeleteSpecificResponse
        }

        protected override IEnumerable<Tuple<string, MenuAction>> PointActions()
        {
            yield return Tuple.Create("Change level", MenuAction.LevelChanged);
            yield return Tuple.Create("Insert no response", MenuAction.InsertNoResponse);
            yield return Tuple.Create("Insert response at limit", MenuAction.InsertResponseAtLimit);
            yield return Tuple.Create("Delete point", MenuAction.DeletePoint);
            yield return Tuple.Create("Delete curve", MenuAction.DeleteCurve);
        }
    }
}
