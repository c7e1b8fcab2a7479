/*
 * Works out new ear routings for the two output channels of a measurement setup from the current
 * transducer combination and routing. The constructor reads the ear side and bone flag of both
 * signal outputs of the merged settings once, and derives routing-pattern flags that the
 * per-combination methods share. GetRouting dispatches through GetRoutingAndToggle to one
 * calculator per TransducerCombination. Each calculator returns a channel 1 routing, a channel 2
 * routing and a flag, with EarStates.Undefined for a channel that gets no new routing. When the
 * flag is set, GetRouting instead moves one channel, chosen by the stimulus channel, to the
 * opposite side.
 */
using System;

namespace BriteMex.Plugin.Aud
{
    sealed internal class TransducerToRoutingCalculator
    {
        /// <summary>
        /// _orgMs is read only when the two stereo transducers differ, to fall back to a channel's
        /// original side.
        /// </summary>
        private readonly MeasurementSettings _orgMs;
        private readonly MeasurementSettings _mergedMs;

        /// <summary>
        /// Ear side of each output, cached from the merged settings at construction.
        /// </summary>
        private readonly EarStates _ch1Routing;
        private readonly EarStates _ch2Routing;
        private readonly bool _boneOnCh1;
        private readonly bool _boneOnCh2;

        /// <summary>
        /// True when the channels are on opposite sides, for example ch1 Left and ch2 Right.
        /// </summary>
        private readonly bool _routingIsLRorRL;
        /// <summary>
        /// True when both channels are on the same single side, Left or Right.
        /// </summary>
        private readonly bool _routingIsLLorRR;
        private readonly bool _routingIsLLorRRorBB;
        /// <summary>
        /// True for opposite sides, or when a bone output is set to Bin while the other output is
        /// on a single side per IsRightOrLeft.
        /// </summary>
        private readonly bool _routingIsLRorRLorBinBone;

        /// <param name="mergedMs">The received MeasurementSettings. Can be either Organizer or local OAL settings depending on if method is called from Organizer or AUD plugin.</param>
        /// <param name="orgMs">The original MeasurementSettings. Independent of if method is called from Organizer or AUD plugin.</param>
        internal TransducerToRoutingCalculator(MeasurementSettings mergedMs, MeasurementSettings orgMs)
        {
            _mergedMs = mergedMs;
            _orgMs = orgMs;
            // Channel routings and bone flags come from the merged settings only; later
            // calculations reuse these cached values.
            _ch1Routing = MeasCondHelper.GetSide(_mergedMs.MeasCond.SignalOutput1.Value);
            _ch2Routing = MeasCondHelper.GetSide(_mergedMs.MeasCond.SignalOutput2.Value);
            _boneOnCh1 = MeasCondHelper.IsBone(_mergedMs.MeasCond.SignalOutput1.Value);
            _boneOnCh2 = MeasCondHelper.IsBone(_mergedMs.MeasCond.SignalOutput2.Value);

            _routingIsLRorRL = ((_ch1Routing == EarStates.Left) && (_ch2Routing == EarStates.Right))
                               || ((_ch1Routing == EarStates.Right) && (_ch2Routing == EarStates.Left));
            _routingIsLLorRR = ((_ch1Routing == EarStates.Left) && (_ch2Routing == EarStates.Left))
                               || ((_ch1Routing == EarStates.Right) && (_ch2Routing == EarStates.Right));
            _routingIsLLorRRorBB = _routingIsLLorRR || ((_ch1Routing == EarStates.Bin) && (_ch2Routing == EarStates.Bin));
            // Example: bone on channel 1 routed Bin with channel 2 Left gives true, even though
            // the sides are not opposite.
            _routingIsLRorRLorBinBone = _routingIsLRorRL || (_boneOnCh1 && (_ch1Routing == EarStates.Bin) && _ch2Routing.IsRightOrLeft())
                                        || (_boneOnCh2 && (_ch2Routing == EarStates.Bin) && _ch1Routing.IsRightOrLeft());
        }

        /// <summary>
        /// The flag from GetRoutingAndToggle is set only when the calculator left both channels
        /// Undefined. The returned pair then comes entirely from the masking-correction step: one
        /// channel takes the side opposite its current output, and the other stays Undefined.
        /// </summary>
        internal Tuple<EarStates, EarStates> GetRouting()
        {
            var calculatedRouting = GetRoutingAndToggle();
            if (calculatedRouting.Item3)
            {
                // GetOtherSide of each current output supplies the candidate new side; the
                // calculated Undefined pair is passed as the old routing.
                var oldCh1RoutingForMinIA = MeasCondHelper.GetOtherSide(_mergedMs.MeasCond.SignalOutput1.Value);
                var oldCh2RoutingForMinIA = MeasCondHelper.GetOtherSide(_mergedMs.MeasCond.SignalOutput2.Value);

                return GetRoutingFromMaskingCorrection(oldCh1RoutingForMinIA, oldCh2RoutingForMinIA,
                                                       calculatedRouting.Item1, calculatedRouting.Item2);
            }
            return new Tuple<EarStates, EarStates>(calculatedRouting.Item1, calculatedRouting.Item2);
        }

        /// <summary>
        /// Same-stereo, one-channel and unlisted combinations leave both channels Undefined with no
        /// flag.
        /// </summary>
        private Tuple<EarStates, EarStates, bool> GetRoutingAndToggle()
        {
            var transducerCombination = MeasCondHelper.GetTransducerCombination(_mergedMs.MeasCond);
            switch (transducerCombination)
            {
                case TransducerCombination.SameStereoTransducers:
                    return IgnoreThisResult();
                case TransducerCombination.OneChannelSetup:
                    return IgnoreThisResult();
                case TransducerCombination.DifferentStereoTransducers:
                    return CalculateWithDifferentSteroTransducers();
                case TransducerCombination.StereoAndBone:
                    return CalculateWithStereoAndBone();
                case TransducerCombination.StereoAndMonoInsert:
                    return CalculateWithStereoAndMonoInsert();
                case TransducerCombination.BoneAndBone:
                    return CalculateWithBoneAndBone();
                case TransducerCombination.BoneAndMonoInsert:
                    return CalculateWithBoneAndMonoInsert();
                case TransducerCombination.MonoInsertAndMonoInsert:
                    return CalculateWithMonoInsertAndMonoInsert();
                default:
                    return IgnoreThisResult();
            }
        }

        /// <summary>
        /// Opposite-side routing is kept. A channel set to Bin takes its side from the original
        /// settings if that side is single; otherwise it takes the side opposite the other channel.
        /// Example: ch1 Bin, ch2 Left and original ch1 Bin give ch1 Right and ch2 Undefined.
        /// </summary>
        private Tuple<EarStates, EarStates, bool> CalculateWithDifferentSteroTransducers()
        {
            if (_routingIsLRorRL) { return IgnoreThisResult(); }

            EarStates newRouting1;
            if (_ch1Routing == EarStates.Bin)
            {
                var orgRouting1 = MeasCondHelper.GetSide(_orgMs.MeasCond.SignalOutput1.Value);
                if (orgRouting1 == EarStates.Bin)
                {
                    newRouting1 = _ch2Routing == EarStates.Left ? EarStates.Right : EarStates.Left;
                }
                else
                {
                    newRouting1 = orgRouting1;
                }
            }
            else
            {
                newRouting1 = EarStates.Undefined;
            }

            EarStates newRouting2;
            if (_ch2Routing == EarStates.Bin)
            {
                var orgRouting2 = MeasCondHelper.GetSide(_orgMs.MeasCond.SignalOutput2.Value);
                if (orgRouting2 == EarStates.Bin)
                {
                    // Channel 2 uses the mirrored test on channel 1: Right yields Left, and
                    // anything else yields Right.
                    newRouting2 = _ch1Routing == EarStates.Right ? EarStates.Left : EarStates.Right;
                }
                else
                {
                    newRouting2 = orgRouting2;
                }
            }
            else
            {
                newRouting2 = EarStates.Undefined;
            }

            // Neither channel was Bin (for example both Left), so nothing was set here and
            // GetRouting falls back to masking correction.
            var identical = newRouting1 == EarStates.Undefined && newRouting2 == EarStates.Undefined;
            return new Tuple<EarStates, EarStates, bool>(newRouting1, newRouting2, identical);
        }

        /// <summary>
        /// Returns no change only when the routing pattern fits and MeasCondHelper.IsRoutingValid
        /// accepts both channels. Otherwise only the non-bone channel, when set to Bin, moves to
        /// the side opposite the bone channel. Example: bone on ch2 routed Left with ch1 Bin gives
        /// ch1 Right.
        /// </summary>
        private Tuple<EarStates, EarStates, bool> CalculateWithStereoAndBone()
        {
            if (_routingIsLRorRLorBinBone && MeasCondHelper.IsRoutingValid(_mergedMs, _ch1Routing, Channel.Ch1) &&
                MeasCondHelper.IsRoutingValid(_mergedMs, _ch2Routing, Channel.Ch2))
            {
                return IgnoreThisResult();
            }

            EarStates newRouting1 = EarStates.Undefined;
            if (_boneOnCh2)
            {
                if (_ch1Routing == EarStates.Bin)
                {
                    if (_ch2Routing == EarStates.Left)
                    {
                        newRouting1 = EarStates.Right;
                    }
                    else
                    {
                        newRouting1 = EarStates.Left;
                    }
                }
            }

            EarStates newRouting2 = EarStates.Undefined;
            if (_boneOnCh1)
            {
                if (_ch2Routing == EarStates.Bin)
                {
                    if (_ch1Routing == EarStates.Right)
                    {
                        newRouting2 = EarStates.Left;
                    }
                    else
                    {
                        newRouting2 = EarStates.Right;
                    }
                }
            }
            var identical = newRouting1 == EarStates.Undefined && newRouting2 == EarStates.Undefined;
            return new Tuple<EarStates, EarStates, bool>(newRouting1, newRouting2, identical);
        }

        /// <summary>
        /// Works like the different-stereo case but without the original settings. A Bin channel
        /// always takes the side opposite the other channel, and Left is chosen whenever the other
        /// channel is not Left, Bin included.
        /// </summary>
        private Tuple<EarStates, EarStates, bool> CalculateWithStereoAndMonoInsert()
        {
            if (_routingIsLRorRL)
            {
                return IgnoreThisResult();
            }

            EarStates newRouting1;
            if (_ch1Routing == EarStates.Bin)
            {
                if (_ch2Routing == EarStates.Left)
                {
                    newRouting1 = EarStates.Right;
                }
                else
                {
                    newRouting1 = EarStates.Left;
                }
            }
            else
            {
                newRouting1 = EarStates.Undefined;
            }

            EarStates newRouting2;
            if (_ch2Routing == EarStates.Bin)
            {
                if (_ch1Routing == EarStates.Right)
                {
                    newRouting2 = EarStates.Left;
                }
                else
                {
                    newRouting2 = EarStates.Right;
                }
            }
            else
            {
                newRouting2 = EarStates.Undefined;
            }
            var identical = newRouting1 == EarStates.Undefined && newRouting2 == EarStates.Undefined;
            return new Tuple<EarStates, EarStates, bool>(newRouting1, newRouting2, identical);
        }

        /// <summary>
        /// Keeps a same-side or both-Bin routing only if both channels are also valid. Otherwise
        /// one channel takes the other channel's current side, and the flag is never set. Example:
        /// ch1 Left, ch2 Right and a non-default stimulus channel give ch1 Right and ch2 Undefined.
        /// </summary>
        private Tuple<EarStates, EarStates, bool> CalculateWithBoneAndBone()
        {
            if (_routingIsLLorRRorBB && MeasCondHelper.IsRoutingValid(_mergedMs, _ch1Routing, Channel.Ch1) &&
                MeasCondHelper.IsRoutingValid(_mergedMs, _ch2Routing, Channel.Ch2))
            {
                return IgnoreThisResult();
            }

            var newRouting = GetRoutingFromMaskingCorrection(_ch2Routing, _ch1Routing);
            return new Tuple<EarStates, EarStates, bool>(newRouting.Item1, newRouting.Item2, false);
        }

        /// <summary>
        /// Applies the same rules as the stereo-and-bone case.
        /// </summary>
        private Tuple<EarStates, EarStates, bool> CalculateWithBoneAndMonoInsert()
        {
            if (_routingIsLRorRLorBinBone && MeasCondHelper.IsRoutingValid(_mergedMs, _ch1Routing, Channel.Ch1) &&
                MeasCondHelper.IsRoutingValid(_mergedMs, _ch2Routing, Channel.Ch2))
            {
                return IgnoreThisResult();
            }

            EarStates newRouting1 = EarStates.Undefined;
            if (_boneOnCh2)
            {
                if (_ch1Routing == EarStates.Bin)
                {
                    if (_ch2Routing == EarStates.Left)
                    {
                        newRouting1 = EarStates.Right;
                    }
                    else
                    {
                        newRouting1 = EarStates.Left;
                    }
                }
            }

            EarStates newRouting2 = EarStates.Undefined;
            if (_boneOnCh1)
            {
                if (_ch2Routing == EarStates.Bin)
                {
                    if (_ch1Routing == EarStates.Right)
                    {
                        newRouting2 = EarStates.Left;
                    }
                    else
                    {
                        newRouting2 = EarStates.Right;
                    }
                }
            }
            var identical = newRouting1 == EarStates.Undefined && newRouting2 == EarStates.Undefined;
            return new Tuple<EarStates, EarStates, bool>(newRouting1, newRouting2, identical);
        }

        /// <summary>
        /// Unlike the stereo cases, a Bin channel takes the same side as the other channel: Left,
        /// unless the other channel is Right. With no Bin channel (for example ch1 Left and ch2
        /// Right), one channel takes the other's side at once via masking correction, so the flag
        /// is never set.
        /// </summary>
        private Tuple<EarStates, EarStates, bool> CalculateWithMonoInsertAndMonoInsert()
        {
            if (_routingIsLLorRR)
            {
                return IgnoreThisResult();
            }

            EarStates newRouting1;
            if (_ch1Routing == EarStates.Bin)
            {
                newRouting1 = _ch2Routing == EarStates.Right ? EarStates.Right : EarStates.Left;
            }
            else
            {
                newRouting1 = EarStates.Undefined;
            }

            EarStates newRouting2;
            if (_ch2Routing == EarStates.Bin)
            {
                newRouting2 = _ch1Routing == EarStates.Right ? EarStates.Right : EarStates.Left;
            }
            else
            {
                newRouting2 = EarStates.Undefined;
            }

            var identical = newRouting1 == EarStates.Undefined && newRouting2 == EarStates.Undefined;
            if (identical)
            {
                var newRoutingForMaskingCorrection = GetRoutingFromMaskingCorrection(_ch2Routing, _ch1Routing);
                return new Tuple<EarStates, EarStates, bool>(newRoutingForMaskingCorrection.Item1,
                                                             newRoutingForMaskingCorrection.Item2, false);
            }
            return new Tuple<EarStates, EarStates, bool>(newRouting1, newRouting2, false);
        }

        /// <summary>
        /// A stimulus channel other than default(Channel) changes channel 1 and keeps the old
        /// channel 2 value; otherwise channel 2 changes and channel 1 keeps its old value. Old
        /// values default to Undefined.
        /// </summary>
        private Tuple<EarStates, EarStates> GetRoutingFromMaskingCorrection(EarStates possibleNewCh1Routing,
                                                                            EarStates possibleNewCh2Routing,
                                                                            EarStates oldCh1Routing = EarStates.Undefined,
                                                                            EarStates oldCh2Routing = EarStates.Undefined)
        {
            var stimulusChannel = MeasCondHelper.GetStimulusChannel(_mergedMs.MeasCond);
            if (stimulusChannel != default(Channel))
            {
                return new Tuple<EarStates, EarStates>(possibleNewCh1Routing, oldCh2Routing);
            }
            return new Tuple<EarStates, EarStates>(oldCh1Routing, possibleNewCh2Routing);
        }

        /// <summary>
        /// Returns both channels Undefined and no flag, meaning no routing change.
        /// </summary>
        private static Tuple<EarStates, EarStates, bool> IgnoreThisResult()
        {
            return new Tuple<EarStates, EarStates, bool>(EarStates.Undefined, EarStates.Undefined, false);
        }
    }
}
