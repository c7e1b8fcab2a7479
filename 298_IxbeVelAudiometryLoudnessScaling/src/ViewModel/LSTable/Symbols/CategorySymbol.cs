/*
 * A view-model item that holds a text and a size for a category symbol. Both values are kept in
 * the base class's keyed GetValue/SetValue store.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols
{
    public class CategorySymbol : ViewModelBase
    {
        /// <summary>
        /// Sets both values through the property setters, so they go straight into the same keyed
        /// store.
        /// </summary>
        public CategorySymbol(string text, double size)
        {
            Text = text;
            Size = size;
        }

        public string Text
        {
            get { return GetValue<string>("Text"); }
            set
            {
                SetValue("Text", value);
            }
        }

        public double Size
        {
            get { return GetValue<double>("Size"); }
            set
            {
                SetValue("Size", value);
            }
        }
    }
}
