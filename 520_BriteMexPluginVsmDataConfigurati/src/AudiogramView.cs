/*
 * Holds audiogram view settings as a cloneable globalized object; Clone creates a new instance and
 * calls its Initialize with the original, so any copying belongs in Initialize.
 */
using System;
using System.Xml.Serialization;

using BriteMex.Plugin.Shared.Vsm.Data;
using BriteMex.Plugin.Shared.Vsm.Logic;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration {
	public class AudiogramView : GlobalizedObject, ICloneable {
		public void Initialize(AudiogramView initialObject) {
		}

        public object Clone() {
            AudiogramView retVal = new AudiogramView();
            retVal.Initialize(this);
            return retVal;
        }
	}
}
