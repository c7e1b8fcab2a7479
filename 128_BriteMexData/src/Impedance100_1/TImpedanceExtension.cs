/*
 * Holds the session's extension block: an action id, three text fields each paired with a derived
 * length, a swap counter, and the extension arrays that TImpedanceSession links to their masters.
 * Each length property is computed from its string on every read and drops any value written to
 * it, so it always matches the current text.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Impedance100_1 {
	// ##@@Y: 1.0010
	public class TImpedanceExtension {

		public const int ActionIDDefault = 0;
		private int _actionID = ActionIDDefault;
		[XmlAttribute][DefaultValue(  ActionIDDefault)]
		public int ActionID                         {get {return _actionID;}   set {_actionID = value;}}
	
		[DefaultValue((Int16) 0)]
		public Int16 LenDeviceID                    {get {return (Int16) _deviceID.Length;}   set {}}
		public bool ShouldSerializeLenDateAndTime() {return false;}
		string _deviceID = string.Empty;
		[DefaultValue("")][ConstantString(30, CharSet.Unicode)]
		public string DeviceID                      {get{return _deviceID;}  set {_deviceID=value;}}

		int _earDataSwapCnt = 0;
		[DefaultValue(0)]
		public int EarDataSwapCnt   {get{return _earDataSwapCnt;}  set {_earDataSwapCnt=value;}}

		[DefaultValue((Int16) 0)]
		public Int16 LenUserInitials                {get {return (Int16) _userInitials.Length;}   set {}}
		/// <summary>
		/// Returning false keeps LenUserInitials out of the XML output, since its value is derived
		/// from UserInitials anyway.
		/// </summary>
		public bool ShouldSerializeLenUserInitials(){return false;}
		string _userInitials = string.Empty;
		[DefaultValue("")][ConstantString(4, CharSet.Unicode)]
		public string UserInitials                  {get{return _userInitials;}  set {_userInitials=value;}}

		[DefaultValue((Int16) 0)]
		public Int16 LenClientNote                  {get {return (Int16) _clientNote.Length;}   set {}}
		public bool ShouldSerializeLenClientNote()  {return false;}
		string _clientNote = string.Empty;
		[DefaultValue("")][ConstantString(301, CharSet.Unicode)]
		public string ClientNote                    {get{return _clientNote;}  set {_clientNote=value;}}

        /// <summary>
        /// A 36-entry reflex test array held inside the extension itself; ReflexTestExtrasExt uses
        /// this array, not the session's ReflexTest, as its master.
        /// </summary>
        TReflexTestNUM_OF_PUB_EXT_REFLEXES _reflexTest = new TReflexTestNUM_OF_PUB_EXT_REFLEXES();
        public  TReflexTestNUM_OF_PUB_EXT_REFLEXES ReflexTest      {
            get {return _reflexTest;}
            set {      _reflexTest = value;}
        }  // TReflexTestNUM_OF_PUB_EXT_REFLEXES

        /// <summary>
        /// These arrays start without a master here; they are linked only when the
        /// TImpedanceSession constructor calls SetMaster on them.
        /// </summary>
        TTympTestExt3 _tympTestExt = new TTympTestExt3();
        public  TTympTestExt3 TympTestExt      {
            get {return _tympTestExt;}
            set {      _tympTestExt = value;}
        }  // TTympTestExt3

        TReflexTestExt16 _reflexTestPublicExt = new TReflexTestExt16();
        public  TReflexTestExt16 ReflexTestPublicExt      {
            get {return _reflexTestPublicExt;}
            set {      _reflexTestPublicExt = value;}
        }  // TReflexTestExt16

        TReflexTestExtNUM_OF_PUB_EXT_REFLEXES _reflexTestExtrasExt = new TReflexTestExtNUM_OF_PUB_EXT_REFLEXES();
        public  TReflexTestExtNUM_OF_PUB_EXT_REFLEXES ReflexTestExtrasExt      {
            get {return _reflexTestExtrasExt;}
            set {      _reflexTestExtrasExt = value;}
        }  // TReflexTestExtNUM_OF_PUB_EXT_REFLEXES

        TEtfIntactTestExt1 _etfIntactTestExt = new TEtfIntactTestExt1();
        public  TEtfIntactTestExt1 EtfIntactTestExt      {
            get {return _etfIntactTestExt;}
            set {      _etfIntactTestExt = value;}
        }  // TEtfIntactTestExt1

        TEtfPerfTestExt1 _etfPerforatedTestExt = new TEtfPerfTestExt1(); 
        public  TEtfPerfTestExt1 EtfPerforatedTestExt      {
            get {return _etfPerforatedTestExt;}
            set {      _etfPerforatedTestExt = value;}
        }  // TEtfPerfTestExt1
	} // TImpedanceExtension
} // Namespace BriteMex.Data.Impedance100_1
