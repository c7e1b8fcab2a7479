/*
 * View model for a free-text install property whose Value is the entered text, with null reported
 * as "".
 */
using SolviVan;
using System;

namespace Jaltatec.Bootstrapper.Configuration
{
    using Interfaces;

    public class TextPropertyVM : PropertyBaseVM, ITextProperty
    {
        #region Fields

        /// <summary>
        /// Starts as "" so that Value is empty before any text is set.
        /// </summary>
        private string _text = string.Empty;

        #endregion

        #region Constructors

        public TextPropertyVM()
        {
            EditorType = EditorType.TextBox;
        }

        #endregion

        #region Properties

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
                // Value is derived from Text, so it is notified as well.
                OnPropertyChanged(nameof(Value));
            }
        }

        public override string Value
        {
            get { return Text ?? string.Empty; }
        }

        #endregion

        #region cloning

        protected TextPropertyVM(TextPropertyVM clone)
            : base(clone)
        {
            // Goes through the setter, so the clone raises change events for its own Text and
            // Value.
            Text = clone.Text;
        }

        public override Object Clone()
        {
            return new TextPropertyVM(this);
        }

        #endregion

    }
}
