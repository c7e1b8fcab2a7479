using System.Diagnostics;


namespace BriteMex.SoundUtility
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class ResourceStrings {
	
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal ResourceStrings() {
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.SoundUtility.ResourceStrings", typeof(ResourceStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string Left {
			get {
				return ResourceManager.GetString("Left", resourceCulture);
			}
		}
		
		internal static string LicenseProtectedSoundFile {
			get {
				return ResourceManager.GetString("LicenseProtectedSoundFile", resourceCulture);
			}
		}
		
		internal static string MissingMediaComponentsLeadingText {
			get {
				return ResourceManager.GetString("MissingMediaComponentsLeadingText", resourceCulture);
			}
		}
		
		internal static string MissingMediaComponentsLinkText {
			get {
				return ResourceManager.GetString("MissingMediaComponentsLinkText", resourceCulture);
			}
		}
		
		internal static string MissingMediaComponentsTitle {
			get {
				return ResourceManager.GetString("MissingMediaComponentsTitle", resourceCulture);
			}
		}
		
		internal static string NoDevicesOfCategory {
			get {
				return ResourceManager.GetString("NoDevicesOfCategory", resourceCulture);
			}
		}
		
		internal static string NoHardware {
			get {
				return ResourceManager.GetString("NoHardware", resourceCulture);
			}
		}
		
		internal static string NoSpecificHardware {
			get {
				return ResourceManager.GetString("NoSpecificHardware", resourceCulture);
			}
		}
		
		internal static string Right {
			get {
				return ResourceManager.GetString("Right", resourceCulture);
			}
		}
		
		internal static string SystemDeviceEnumerator {
			get {
				return ResourceManager.GetString("SystemDeviceEnumerator", resourceCulture);
			}
		}
		
		internal static string Track {
			get {
				return ResourceManager.GetString("Track", resourceCulture);
			}
		}
		
		internal static string UnsupportedSoundFormat {
			get {
				return ResourceManager.GetString("UnsupportedSoundFormat", resourceCulture);
			}
		}
		
		internal static string WindowsMixerWarning {
			get {
				return ResourceManager.GetString("WindowsMixerWarning", resourceCulture);
			}
		}
	}
}
