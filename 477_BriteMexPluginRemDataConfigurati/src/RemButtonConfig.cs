using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.SoundUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// The base sound button configuration
    /// </summary>
    public abstract class RemButtonConfig : ButtonConfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemButtonConfig"/> class.
        /// </summary>
        public RemButtonConfig() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="RemButtonConfig"/> class.
        /// </summary>
        /// <param name="title">
        /// The button name.
        /// </param>
        public RemButtonConfig( string title ) : base( title ) { }

        /// <summary>
        /// <param name="mainTitle">
        /// The button name.
        /// </param>
        /// <param name="index">
        /// The button index.
        /// </param>
        /// </summary>
        public RemButtonConfig(string mainTitle, int index) : base(mainTitle, index) { }

        /// <summary>
        /// REM buttons have no CD track or source selection; the index is always 0 and the source
        /// is always File, and writes are ignored.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override int CdTrackIndex
        {
            get { return 0; }
            set { }
        }

        public override SoundSource SoundSource
        {
            get { return SoundSource.File; }
            set { }
        }

        /// <summary>
        /// Overridden only to declare File as the serialization default.
        /// </summary>
        [DefaultValue(ButtonFunction.File)]
        public override ButtonFunction ButtonFunction
        {
            get { return base.ButtonFunction; }
            set { base.ButtonFunction = value; }
        }
    }
}
