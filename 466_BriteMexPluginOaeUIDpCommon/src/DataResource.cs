using System.Windows;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    ///     Custom resource for binding etc.
    /// </summary>
    /// 
    /// <remarks>
    ///     Inherits from Freezable to allow usage with XAML binding functionality.
    /// </remarks>
    /// 
    public class DataResource : Freezable
    {
        /// <summary>
        ///    <value>DependencyProperty</value> Used by WPF for Binding this resource to "static" or dependent resources in XAML datatemplates.
        ///    <see cref="BindingTarget"/>
        /// </summary>
        /// 
        public static readonly DependencyProperty BindingTargetProperty =
            DependencyProperty.Register("BindingTarget", typeof(object), typeof(DataResource), new UIPropertyMetadata(null));
        /// <summary>
        ///    Returns a new instance of same type
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            // GetType() makes clones of a derived resource keep the derived type instead of
            // falling back to DataResource.
            return (Freezable)System.Activator.CreateInstance(GetType());
        }
        /// <summary>
        ///    We do not need a deep copy of *this.
        /// </summary>
        protected sealed override void CloneCore(Freezable sourceFreezable)
        {
            // The base copy only transfers dependency property values, so BindingTarget is copied
            // but not deep-cloned.
            base.CloneCore(sourceFreezable);
        }
        /// <summary>
        ///     Public constructor, needed for named XAML resource creation
        /// </summary>
        public DataResource()
        {            
        }
        /// <summary>
        /// 
        ///     The Binding Target Source.
        ///     
        /// <see cref="BindingTargetProperty"/>
        /// 
        /// </summary>
        /// 
        public object BindingTarget
        {
            // The value lives in a dependency property so a XAML Binding can set it; a resource
            // that is a Freezable gets an inheritance context, which lets that binding resolve
            // against the host's DataContext.
            get { return GetValue(BindingTargetProperty); }
            set { SetValue(BindingTargetProperty, value); }
        }        
    }
}
