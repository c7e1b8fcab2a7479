using System.Windows.Controls;

namespace BriteMex.WpfGraph
{
    /// <summary>
    /// Basic class for all shapes
    /// </summary>
    public abstract class WpfShapeBase
    {
        public abstract void Render(Canvas canvas);

        /// <summary>
        /// tag is merely a property enabling the user to store a value of any kind in the shape
        /// </summary>
        public object Tag { get; set; }
        /// <summary>
        /// Throws if Tag is null.
        /// </summary>
        public override string ToString()
        {
            return Tag.ToString();
        }
    }
}
