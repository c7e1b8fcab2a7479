/*
 * Extension helpers that pass selection through to AudGraph.ThisGraphSelected and set Width and
 * Height together on graphs and VU meters, without validating the values.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    public static class GraphExtensions
    {
        public static void SetSelection(this AudGraph audGraph, bool selected)
        {
            audGraph.ThisGraphSelected(selected);
        }
        
        public static void SetSize(this AudGraph audGraph, double width, double height)
        {
            audGraph.Width = width;
            audGraph.Height = height;
        }
        
        public static void SetSize(this SpeechMappingVUMeter meter, double width, double height)
        {
            meter.Width = width;
            meter.Height = height;
        }
    }
}
