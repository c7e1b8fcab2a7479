namespace BriteMex.Kernel.Data.Types
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Base class containing information only related to a specific device e.g. version and address.
    /// </summary>
    public class NoahInfo
	{
		//! Needed for the serializer in the Noah interface, in order to determinte
		//! if the configClient have been initialized at all.
		protected internal bool initialized = false;

		/// <summary>
		/// The manufacturer Id obtained from Noah during configurations.
		/// Will always contain zero if  Noah was not installed when the configuration was done 
		/// and User Tests are disabled
		/// </summary>
		private short manufacturerID;
		/// <summary>
		/// Setting this or NoahVersion marks the info as initialized, even when the value is zero.
		/// A fresh instance reports Initialized as false.
		/// </summary>
		public short ManufacturerID
		{
			get{ return manufacturerID; }
			set
			{
				manufacturerID = value;
				initialized = true;
			}
		}

	    readonly List<short> localIds = new List<short>();
	    /// <summary>
	    /// Returns the stored list itself. Only AddLocalId keeps its entries unique.
	    /// </summary>
	    public List<short> LocalIds
	    {
            get { return localIds; }
	    }

        public void AddLocalId(short localId)
        {
            if (!localIds.Contains(localId)) { localIds.Add(localId); }
        }      
        
        /// <summary>
        /// The version of the installed Noah, where 0 = Not installed, 1 = NoahLink, 2 = Noah 3 and 3 = Noah 4
        /// </summary>
		private short installedVersionInfo;
		
        /// <summary>
        /// The version of the installed Noah, where 0 = Not installed, 1 = NoahLink, 2 = Noah 3 and 3 = Noah 4
        /// </summary>
        public short NoahVersion
		{
			// NoahVersion and InstalledVersionInfo read and write the same field, so the bit flags
			// below test this number. Example: NoahVersion 3 gives Noah3Installed true and
			// Noah4Installed false.
			get{ return installedVersionInfo; }
			set
			{
				installedVersionInfo = value;
				initialized = true;
			}
		}

		#region Bit masks

		/// <summary>
		/// A 16 bit short of bitmasks. The two lowest bits describe Noah 3, the 3rd bit Noah 4
        /// and the 4th bit whether OTODB was installed.
		/// </summary>
		[XmlIgnore]
        private short InstalledVersionInfo
		{
			get{ return installedVersionInfo; }
			set
			{
				installedVersionInfo = value;
				initialized = true;
			}
		}

		/// <summary>
		/// Both low bits must be set: 3 or 7 counts as installed, 1 or 2 does not.
		/// </summary>
		private const short Noah3BitMask = 0x0003;
                
		[XmlIgnore]
		public bool Noah3Installed
		{
			get
			{
				return (InstalledVersionInfo & Noah3BitMask) == Noah3BitMask;
			}
			set
			{
				if (value) { InstalledVersionInfo |= Noah3BitMask; } else { InstalledVersionInfo &= (short)~Noah3BitMask; }
			}
		}
            
        private const short Noah4BitMask = 4;

		[XmlIgnore]
		public bool Noah4Installed
		{
			get
			{
				return (InstalledVersionInfo & Noah4BitMask) == Noah4BitMask;
			}
			set
			{
				if (value) { InstalledVersionInfo |= Noah4BitMask; } else { InstalledVersionInfo &= (short)~Noah4BitMask; }
			}
		}

		private const short OtoBaseBitMask = 8;  //b1000

		[XmlIgnore]
		public bool OTObaseInstalled
		{
			get
			{
				return (InstalledVersionInfo & OtoBaseBitMask)==OtoBaseBitMask;
			}
			set
			{
				if (value) { InstalledVersionInfo |= OtoBaseBitMask; } else { InstalledVersionInfo &= (short)~OtoBaseBitMask; }
			}
		}
		#endregion //Bit masks
	
		/// <summary>
		/// Also becomes true through any of the installed-flag setters, since they write through
		/// InstalledVersionInfo.
		/// </summary>
		public bool Initialized { get { return initialized; } }
	}
}
