/*
 * Converts between the audiogram configuration enums: it maps symbol flags to a drawing or WPF
 * colour, and it translates between a TransducerSelection plus an AidedCondition and the combined
 * TransducerSelectionWithAided value. The aided state matters only for the sound-field transducer,
 * so the forward Convert folds it into one of three sound-field values. ConvertToTuple, the
 * one-argument Convert and GetAided split a combined value back apart. GetTransducerListFrom,
 * IsAir and IsSpeaker group the combined values by kind of transducer. Most mappings throw
 * ArgumentOutOfRangeException for a value they do not list, while GetAided, IsAir and IsSpeaker
 * fall back to Unaided or false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using FclColor = System.Drawing.Color;
using THICondition =  BriteMex.Data.Audiogram.AudCommon.THICondition;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public static class ConfigurationTypesEnumUtil
    {
        /// <summary>
        /// Masks the flags with Symbols.Binaural, so bits outside that mask are ignored. Only a
        /// masked value of exactly Left gives Blue and exactly Right gives Red; any other masked
        /// value gives Black.
        /// </summary>
        public static System.Drawing.Color SymbolsToColour(Symbols symbolFlag)
        {
            switch (symbolFlag & Symbols.Binaural)
            {
                case Symbols.Left:  return System.Drawing.Color.Blue;
                case Symbols.Right: return System.Drawing.Color.Red;
                default:            return System.Drawing.Color.Black;
            }
        }

        /// <summary>
        /// Built on SymbolsToColour, so the WPF colour always follows the same Left, Right and
        /// default choice; FclTypeConverter only changes the colour type.
        /// </summary>
        public static System.Windows.Media.Color SymbolsToMediaColor(Symbols symbolFlag)
        {
            return FclTypeConverter.GetMediaColor(SymbolsToColour(symbolFlag));
        }

        /// <summary>
        /// The aided argument is read only for SoundField, so Phone with Aided2 still gives Phone,
        /// while SoundField with Aided1 gives SoundFieldAided1. An unlisted aided value throws only
        /// in the SoundField branch, and an unlisted transducer always throws.
        /// </summary>
        public static TransducerSelectionWithAided Convert(this TransducerSelection transducer, AidedCondition aided)
        {
            switch (transducer)
            {
                case TransducerSelection.InsertPhone:
                    return TransducerSelectionWithAided.InsertPhone;
                case TransducerSelection.Phone:
                    return TransducerSelectionWithAided.Phone;
                case TransducerSelection.HF_Phone:
                    return TransducerSelectionWithAided.HF_Phone;
                case TransducerSelection.BoneConductor:
                    return TransducerSelectionWithAided.BoneConductor;
                case TransducerSelection.SoundField:
                    switch (aided)
                    {
                        case AidedCondition.Unaided:
                            return TransducerSelectionWithAided.SoundField;
                        case AidedCondition.Aided1:
                            return TransducerSelectionWithAided.SoundFieldAided1;
                        case AidedCondition.Aided2:
                            return TransducerSelectionWithAided.SoundFieldAided2;
                        default:
                            throw new ArgumentOutOfRangeException("aided", aided, null);
                    }
                default:
                    throw new ArgumentOutOfRangeException("transducer", transducer, null);
            }
        }

        /// <summary>
        /// This overload is not an extension method. It turns the THI condition into an
        /// AidedCondition through EnumUtil and then calls the overload above, so the same
        /// sound-field rules and exceptions apply.
        /// </summary>
        public static TransducerSelectionWithAided Convert(TransducerSelection transducer,
            THICondition condition)
        {
            var aided = EnumUtil.AidedConditionFromTHICondition(condition);
            return Convert(transducer, aided);
        }

        /// <summary>
        /// Inverse of Convert: every value that is not sound-field pairs with Unaided, so passing
        /// the tuple back through Convert returns the starting value for each of the seven listed
        /// cases.
        /// </summary>
        public static Tuple<TransducerSelection, AidedCondition> ConvertToTuple(this TransducerSelectionWithAided transducer)
        {
            switch (transducer)
            {
                case TransducerSelectionWithAided.InsertPhone:
                    return new Tuple<TransducerSelection, AidedCondition>
                                (TransducerSelection.InsertPhone, AidedCondition.Unaided);
                case TransducerSelectionWithAided.Phone:
                    return new Tuple<TransducerSelection, AidedCondition>
                                (TransducerSelection.Phone, AidedCondition.Unaided);
                case TransducerSelectionWithAided.HF_Phone:
                    return new Tuple<TransducerSelection, AidedCondition>
                                (TransducerSelection.HF_Phone, AidedCondition.Unaided);
                case TransducerSelectionWithAided.BoneConductor:
                    return new Tuple<TransducerSelection, AidedCondition>
                                (TransducerSelection.BoneConductor, AidedCondition.Unaided);
                case TransducerSelectionWithAided.SoundField:
                    return new Tuple<TransducerSelection, AidedCondition>
                                (TransducerSelection.SoundField, AidedCondition.Unaided);
                case TransducerSelectionWithAided.SoundFieldAided1:
                    return new Tuple<TransducerSelection, AidedCondition>
                                (TransducerSelection.SoundField, AidedCondition.Aided1);
                case TransducerSelectionWithAided.SoundFieldAided2:
                    return new Tuple<TransducerSelection, AidedCondition>
                                (TransducerSelection.SoundField, AidedCondition.Aided2);
                default:
                    throw new ArgumentOutOfRangeException("transducer", transducer, null);
            }
        }

        /// <summary>
        /// Drops the aided state: all three sound-field values collapse to SoundField, so the aided
        /// condition must be read with GetAided first if it is needed.
        /// </summary>
        public static TransducerSelection Convert(this TransducerSelectionWithAided transducer)
        {
            switch (transducer)
            {
                case TransducerSelectionWithAided.InsertPhone:
                    return TransducerSelection.InsertPhone;
                case TransducerSelectionWithAided.Phone:
                    return TransducerSelection.Phone;
                case TransducerSelectionWithAided.HF_Phone:
                    return TransducerSelection.HF_Phone;
                case TransducerSelectionWithAided.BoneConductor:
                    return TransducerSelection.BoneConductor;
                case TransducerSelectionWithAided.SoundField:
                case TransducerSelectionWithAided.SoundFieldAided1:
                case TransducerSelectionWithAided.SoundFieldAided2:
                    return TransducerSelection.SoundField;
                default:
                    throw new ArgumentOutOfRangeException("transducer", transducer, null);
            }

        }
        /// <summary>
        /// Unlike ConvertToTuple this never throws. Anything other than SoundFieldAided1 or
        /// SoundFieldAided2, including unlisted values, gives Unaided.
        /// </summary>
        public static AidedCondition GetAided(this TransducerSelectionWithAided transducer)
        {
            switch (transducer)
            {
                case TransducerSelectionWithAided.SoundField:
                    return AidedCondition.Unaided;
                case TransducerSelectionWithAided.SoundFieldAided1:
                    return AidedCondition.Aided1;
                case TransducerSelectionWithAided.SoundFieldAided2:
                    return AidedCondition.Aided2;
                default:
                    return AidedCondition.Unaided;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so callers can change it without affecting later calls.
        /// Air yields InsertPhone and Phone only, and HF_Phone is in no group here even though
        /// IsAir returns true for it.
        /// </summary>
        public static List<TransducerSelectionWithAided> GetTransducerListFrom(this TransducerGroup transducerGroup)
        {
            switch (transducerGroup)
            {
                case TransducerGroup.Air:
                    return new List<TransducerSelectionWithAided>()
                        {
                            TransducerSelectionWithAided.InsertPhone,
                            TransducerSelectionWithAided.Phone
                        };
                case TransducerGroup.Bone:
                    return new List<TransducerSelectionWithAided>()
                        {
                            TransducerSelectionWithAided.BoneConductor
                        };
                case TransducerGroup.Speaker:
                    return new List<TransducerSelectionWithAided>()
                        {
                            TransducerSelectionWithAided.SoundField,
                            TransducerSelectionWithAided.SoundFieldAided1,
                            TransducerSelectionWithAided.SoundFieldAided2,
                        };
                default:
                    throw new ArgumentOutOfRangeException("transducerGroup", transducerGroup, null);
            }
        }

        /// <summary>
        /// Only the three phone values count as air; BoneConductor, every sound-field value and any
        /// other value give false.
        /// </summary>
        public static bool IsAir(this TransducerSelectionWithAided transducer)
        {
            switch (transducer)
            {
                case TransducerSelectionWithAided.InsertPhone:
                case TransducerSelectionWithAided.Phone:
                case TransducerSelectionWithAided.HF_Phone:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True for all three sound-field values whatever their aided state, which matches the
        /// Speaker group above.
        /// </summary>
        public static bool IsSpeaker(this TransducerSelectionWithAided transducer)
        {
            switch (transducer)
            {
                case TransducerSelectionWithAided.SoundField:
                case TransducerSelectionWithAided.SoundFieldAided1:
                case TransducerSelectionWithAided.SoundFieldAided2:
                    return true;
            }
            return false;
        }
    }
}
