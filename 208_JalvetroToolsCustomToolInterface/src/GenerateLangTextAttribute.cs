/*
 * Marks a class with a key and a text, and may be applied several times to the same class; Value
 * and Text read the same stored text.
 */
using System;

namespace Jalvetro.Tools.CustomTool.Interface
{
    [AttributeUsage(AttributeTargets.Class,  AllowMultiple=true)]
    public class GenerateLangTextAttribute : Attribute
    {
        private string _key;
        private string _textValue;

        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        /// <summary>
        /// Read-only view of the field that Text also sets.
        /// </summary>
        public string Value
        {
            get
            {
                return _textValue;
            }
        }

        public string Text
        {
            get
            {
                return _textValue;
            }
            set
            {
                _textValue = value;
            }
        }

        /// <summary>
        /// Two positional arguments bind here rather than to the optional-parameter constructor,
        /// because C# prefers the overload that fills no defaults.
        /// </summary>
        public GenerateLangTextAttribute(string key, string textValue)
        {
            _key = key;
            _textValue = textValue;
        }

        /// <summary>
        /// The named forms callers use: key: with value:, text: or langText:, and Key = ... Text = ...
        /// </summary>
        public GenerateLangTextAttribute(string key = null, string value = null, string text = null, string langText = null)
        {
            _key = key;
            // The first non-null of value, text and langText wins; text "A" with langText "B"
            // stores "A", and all null stores null.
            _textValue = value ?? text ?? langText;
        }
    }
}
