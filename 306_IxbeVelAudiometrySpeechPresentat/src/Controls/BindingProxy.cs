/*
 * Freezable whose only state is the Data dependency property. Being a Freezable, it can be
 * declared as a resource and hold a value set by binding for other elements to read.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System.Windows;

    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable needs this factory to create the empty instance used when cloning.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        #region Public Properties

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        #endregion
    }
}
