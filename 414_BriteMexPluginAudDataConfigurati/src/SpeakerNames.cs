/*
 * Holds editable display names for five speaker sockets. Each name is stored either as a fixed
 * English constant or as the user's own text. Getters show the localized text in place of the
 * constant, and setters turn that localized text back into the constant, so stored settings do not
 * depend on the UI language. Every name must be 1 to 31 characters long and is stored through
 * SetAndNotify.
 */
using BriteMex.Utility;
using System;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class SpeakerNames : ExpandableOption<GeneralViewOptionsNotificationID>, ISpeakerNames
    {
        public SpeakerNames()
            : base(GeneralViewOptionsNotificationID.None)
        {
        }

        /// <summary>
        /// Upper bound for each name's length. The lower bound is 1, so an empty name is refused.
        /// </summary>
        const short MaxCharNameLength = 31;

        /// <summary>
        /// These constants are the stored form of an untouched name. Sockets 3 to 5 share one
        /// constant, so all three show StringResource.Undefined until renamed.
        /// </summary>
        const string Socket1Default = "Front Left";
        const string Socket2Default = "Front Right";
        const string Socket3Default = "Undefined";
        const string Socket4Default = "Undefined";
        const string Socket5Default = "Undefined";

        string socket1 = Socket1Default;
        string socket2 = Socket2Default;
        string socket3 = Socket3Default;
        string socket4 = Socket4Default;
        string socket5 = Socket5Default;

        [DefaultValue(Socket1Default)]
        [GlobalizedProperty("SpeakerNameSocket1", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public string Socket1
        {
            // Any stored value equal to the constant, including one the user typed as exactly
            // "Front Left", is shown as the localized FrontLeft text.
            get { return socket1 == Socket1Default ? StringResource.FrontLeft : socket1; }

            set
            {
                // The localized FrontLeft text typed or chosen in the UI is stored as the constant
                // default, so the saved value does not depend on the language. A null value throws
                // NullReferenceException at the Length check below.
                if (value == StringResource.FrontLeft)
                {
                    value = Socket1Default;
                }

                // The length is checked after the mapping above, so the localized FrontLeft text
                // passes whatever its own length.
                if (CheckRange(value.Length, 1, MaxCharNameLength))
                {
                    // SetAndNotify stores the checked name and notifies listeners.
                    SetAndNotify(ref socket1, value);
                }
                else
                {
                    // Reached for an empty name or one of 32 or more characters, and nothing is
                    // stored.
                    ThrowStringLengthException(1, MaxCharNameLength);
                }
            }
        }

        [DefaultValue(Socket2Default)]
        [GlobalizedProperty("SpeakerNameSocket2", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public string Socket2
        {
            // Same mapping as Socket1, using "Front Right" and StringResource.FrontRight.
            get { return socket2 == Socket2Default ? StringResource.FrontRight : socket2; }

            set
            {
                // Localized FrontRight text becomes the constant before the length check, as in
                // Socket1.
                if (value == StringResource.FrontRight)
                {
                    value = Socket2Default;
                }

                if (CheckRange(value.Length, 1, MaxCharNameLength))
                {
                    SetAndNotify(ref socket2, value);
                }
                else
                {
                    ThrowStringLengthException(1, MaxCharNameLength);
                }
            }
        }

        [DefaultValue(Socket3Default)]
        [GlobalizedProperty("SpeakerNameSocket3", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        [TypeConverter(typeof(StringConverter))] // show in UI, but don't allow changing between constant default and StringResources.Undefined
        public string Socket3
        {
            // Shows StringResource.Undefined in place of the stored constant.
            get { return socket3 == Socket3Default ? StringResource.Undefined : socket3; }

            set
            {
                // Localized Undefined text is stored as the constant, so the saved form does not
                // depend on the language.
                if (value == StringResource.Undefined)
                {
                    value = Socket3Default;
                }

                if (CheckRange(value.Length, 1, MaxCharNameLength))
                {
                    SetAndNotify(ref socket3, value);
                }
                else
                {
                    ThrowStringLengthException(1, MaxCharNameLength);
                }
            }
        }

        [DefaultValue(Socket4Default)]
        [GlobalizedProperty("SpeakerNameSocket4", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public string Socket4
        {
            // Same mapping and limits as Socket3, for the fourth socket.
            get { return socket4 == Socket4Default ? StringResource.Undefined : socket4; }

            set
            {
                if (value == StringResource.Undefined)
                {
                    value = Socket4Default;
                }

                if (CheckRange(value.Length, 1, MaxCharNameLength))
                {
                    SetAndNotify(ref socket4, value);
                }
                else
                {
                    ThrowStringLengthException(1, MaxCharNameLength);
                }
            }
        }

        [DefaultValue(Socket5Default)]
        [GlobalizedProperty("SpeakerNameSocket5", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public string Socket5
        {
            // Same mapping and limits as Socket3, for the fifth socket.
            get { return socket5 == Socket5Default ? StringResource.Undefined : socket5; }

            set
            {
                if (value == StringResource.Undefined)
                {
                    value = Socket5Default;
                }

                if (CheckRange(value.Length, 1, MaxCharNameLength))
                {
                    SetAndNotify(ref socket5, value);
                }
                else
                {
                    ThrowStringLengthException(1, MaxCharNameLength);
                }
            }
        }


        #region ICloneable Members

        /// <summary>
        /// Copies this object through the generic Clone helper, typed as SpeakerNames.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<SpeakerNames>(this);
        }
        #endregion
    }
}
