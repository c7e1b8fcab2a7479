namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// What the OAE graphs, legends and dialogs share: the frame colour of each ear (right red,
    /// left blue, as ears are drawn in audiometry).
    /// </summary>
    public sealed class GraphCommon
    {
        private static readonly GraphCommon instance = new GraphCommon();

        private GraphCommon()
        {
            FrameBrush = new Dictionary<Ear, Brush>
            {
                { Ear.Left, Brushes.Blue },
                { Ear.Right, Brushes.Red }
            };
        }

        public static GraphCommon Instance
        {
            get { return instance; }
        }

        public Dictionary<Ear, Brush> FrameBrush { get; private set; }
    }
}
