/*
 * Read-only view of the current Te settings: curve colors, left and right curve visibility, and
 * the overlay.
 */
namespace IxbeVel.Oae.TeConfigurationModel.Interface {

    public interface ITeConfiguration {
        TeCurveColors CurveColor { get; }
        TeCurveVisibility CurveVisibilityLeft { get; }
        TeCurveVisibility CurveVisibilityRight { get; }
        TeOverlay Overlay { get; }
    } // ITeConfiguration

} // namespace
