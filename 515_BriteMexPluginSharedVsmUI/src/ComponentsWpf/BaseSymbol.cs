namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
    using NorsaVel.GraphLibrary.Layers.Series;

    /// <summary>
    ///     Class BaseSymbol.
    ///     This class references the most basic symbol structure between process and UI layers. This can be used to build
    ///     more extended symbol structure.
    ///     Note!!! Avoid using this class in WPF LINE1D module. 
    ///     This class is in this project only temporarily. As soon as we are migrated from Windows Forms for LINE1D
    ///     this class reference should be changed to Process/Layer/Series/BaseSymbol.cs.
    /// </summary>
    public class BaseSymbol : ISymbol
    {
        /// <summary>
        ///     Gets or sets the x applied by MeasurementResult DataInvoker.
        /// </summary>
        /// <value>The x.</value>
        public double X { get; set; }

        /// <summary>
        ///     Gets or sets the y applied by MeasurementResult DataInvoker.
        /// </summary>
        /// <value>The y.</value>
        public double Y { get; set; }

        /// <summary>
        ///     Gets or sets the object that represents the symbol, set by the application. (IE.
        ///     Processed/Bone_Conduction/Presentation_Level, true).
        /// </summary>
        public object Symbol { get; set; }
    }
}
