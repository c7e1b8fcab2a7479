namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.ComponentModel;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>Base class for all irem views.</summary>
    public abstract class ViewBase : RemBaseOptions<ViewOptionsNotificationID>, IViewBase
    {
        /// <summary>Prevents a default instance of the <see cref="ViewBase"/> class from being created.</summary>
        protected ViewBase()
            : base(ViewOptionsNotificationID.Unspecified)
        {
            // A virtual member is called from the base constructor, so a derived class must
            // already return an instance before its own constructor body runs; a null here throws.
            this.CurrentOverlaySelection.OptionsChangedId += this.currentOverlaySelection_OptionsChangedId;
        }

        /// <summary>Gets the overlays to draw in the plot.</summary>
        [Browsable(false)]
        public abstract OverlaySelectionBase CurrentOverlaySelection { get; }

        IRemOverlaySelection IViewBase.CurrentOverlaySelection
        {
            get { return this.CurrentOverlaySelection; }
        }

        private void currentOverlaySelection_OptionsChangedId(object sender, BriteMex.Plugin.EventArgsId<Overlay> e)
        {
            // Any overlay change, whatever its Overlay id, is raised as a single OverlaySelection
            // notification carrying the whole selection.
            this.Notify(ViewOptionsNotificationID.OverlaySelection, this.CurrentOverlaySelection);
        }
    }
}
