using System;

namespace Jalvetro.Tools.CustomTool.Interface
{
    /// <summary>
    /// AllowMultiple lets one class carry several key/text pairs; reflection returns each as a
    /// separate attribute instance.
    /// </summary>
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
        }

        public string Value
        {
            get
            {
                return _textValue;
            }
        }

        /// <summary>
        /// Arguments are stored unchecked, so null or duplicate keys pass through as given.
        /// </summary>
        public GenerateLangTextAttribute(string key, string textValue)
        {
            _key = key;
            _textValue = textValue;
        }
    }
}
