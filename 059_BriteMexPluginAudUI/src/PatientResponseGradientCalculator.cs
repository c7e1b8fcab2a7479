/*
 * Chooses a two-sided color gradient from the left and right ear routing. Each side becomes blue
 * or red, and the pair of colors maps to one of four gradients. A side routed LeftOnly or
 * RightOnly takes blue or red directly, while a side routed Binaural, Empty or Bone takes its
 * color from the other side. An unknown routing throws ArgumentOutOfRangeException when a color is
 * read, not at construction.
 */
using System;
using System.Drawing;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI
{
    #region class PatientResponseGradientCalculator
    public sealed class PatientResponseGradientCalculator
    {
        private readonly EarStates _routingToTheLeft;
        private readonly EarStates _routingToTheRight;

        public PatientResponseGradientCalculator(EarStates routingToTheLeft, EarStates routingToTheRight)
        {
            _routingToTheLeft = routingToTheLeft;
            _routingToTheRight = routingToTheRight;
        }

        /// <summary>
        /// Gets known gradients.
        /// </summary>
        public PatientResponseGradient GetGradient()
        {
            return GetGradient(ColorToTheLeft, ColorToTheRight);
        }

        /// <summary>
        /// Both sides may only be red or blue here, and any other color throws before the pair is
        /// matched. Red on both sides falls through to RedWhite.
        /// </summary>
        private static PatientResponseGradient GetGradient(Color colorToTheLeft, Color colorToTheRight)
        {
            if (colorToTheLeft != Color.Red && colorToTheLeft != Color.Blue)
                throw new ArgumentException(string.Format("GetGradient says: I cannot handle this left side color: {0}", colorToTheLeft));

            if (colorToTheRight != Color.Red && colorToTheRight != Color.Blue)
                throw new ArgumentException(string.Format("GetGradient says: I cannot handle this right side color: {0}", colorToTheRight));
            
            if (colorToTheLeft == Color.Red && colorToTheRight == Color.Blue)
                return PatientResponseGradient.RedWhiteAndBlueWhite;

            if (colorToTheLeft == Color.Blue && colorToTheRight == Color.Red)
                return PatientResponseGradient.BlueWhiteAndRedWhite;

            if (colorToTheLeft == Color.Blue && colorToTheRight == Color.Blue)
                return PatientResponseGradient.BlueWhite;

            return PatientResponseGradient.RedWhite;
        }

        /// <summary>
        /// Gets color to the left.
        /// </summary>
        public Color ColorToTheLeft
        {
            get
            {
                switch (_routingToTheLeft)
                {
                    case EarStates.LeftOnly:
                        return Color.Blue;

                    case EarStates.RightOnly:
                        return Color.Red;

                    case EarStates.Binaural:
                    case EarStates.Empty:
                    case EarStates.Bone:
                        // An unclear left side turns blue only when the right side is explicitly
                        // RightOnly and is red otherwise. For example, Binaural on both sides
                        // gives a red left side.
                        return _routingToTheRight == EarStates.RightOnly ? Color.Blue : Color.Red;

                    default:
                        throw new ArgumentOutOfRangeException("Unknown routing (_routingToTheLeft): " +
                                                              _routingToTheLeft);
                }
            }
        }

        /// <summary>
        /// Gets color to the right.
        /// </summary>
        public Color ColorToTheRight
        {
            get
            {
                switch (_routingToTheRight)
                {
                    case EarStates.LeftOnly:
                        return Color.Blue;

                    case EarStates.RightOnly:
                        return Color.Red;

                    case EarStates.Binaural:
                    case EarStates.Empty:
                    case EarStates.Bone:
                        // An unclear right side takes the opposite of the left color, so two
                        // unclear sides never share a color: Binaural on both sides gives red then
                        // blue, which is RedWhiteAndBlueWhite. BlueWhite and RedWhite therefore
                        // only occur when both sides are explicitly routed to the same ear. This
                        // getter reads ColorToTheLeft, which never reads ColorToTheRight, so the
                        // two do not recurse.
                        return ColorToTheLeft == Color.Blue ? Color.Red : Color.Blue;

                    default:
                        throw new ArgumentOutOfRangeException("Unknown routing (routingToTheRight): " +
                                                              _routingToTheRight);
                }
            }
        }
    }
}
#endregion
