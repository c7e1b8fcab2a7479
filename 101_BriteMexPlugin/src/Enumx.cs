namespace BriteMex.Plugin
{


    /// <summary>
    ///   En strengt indtastet ressourceklasse til opslag af lokaliserede strenge mm.
    /// </summary>
    // Denne klasse er genereret automatisk af StronglyTypedResourceBuilder
    // klassen via v√¶rkt√∏jet ResGen eller Visual Studio.
    // For at tilf√∏je eller fjerne et medlem, skal du redigere .ResX-filen og derefter k√∏re ResGen
    // med /str indstillingen, eller genopbygge dit VS-projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Enumx {

	/// <summary>
	/// Strongly typed resource class. Each property name here must match a key in the .resx file,
	/// so change the resources and regenerate.
	/// </summary>
	private static global::System.Resources.ResourceManager resourceMan;

	private static global::System.Globalization.CultureInfo resourceCulture;

	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	internal Enumx() {	}

	/// <summary>
	///   Returnerer den cachelagrede ResourceManager-instans, som bruges af denne klasse.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	public static global::System.Resources.ResourceManager ResourceManager {
	    get {
		// Created lazily on first access without a lock. Concurrent first calls may each build a
		// manager, and the last assignment is kept.
		if (object.ReferenceEquals(resourceMan, null)) {
		    // The base name must equal the embedded resource's name in this assembly, or lookups
		    // throw MissingManifestResourceException.
		    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriteMex.Plugin.Enumx", typeof(Enumx).Assembly);
		    resourceMan = temp;
		}
		return resourceMan;
	    }
	}

	/// <summary>
	///   Tilsides√¶tter den aktuelle tr√•ds CurrentUICulture-egenskab for alle
	///   ressourceopslag ved hj√¶lp af denne strengt indtastede ressourceklasse.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	public static global::System.Globalization.CultureInfo Culture {
	    get {
		// Null by default, in which case lookups use the current thread's CurrentUICulture.
		return resourceCulture;
	    }
	    set {
		// The field is static, so setting this affects every lookup through this class.
		resourceCulture = value;
	    }
	}

	/// <summary>
	///   Looks up a localized string similar to Begge.
	/// </summary>
	public static string Both {
	    get {
		// The key must match the resource name exactly; GetString returns null for a missing key.
		return ResourceManager.GetString("Both", resourceCulture);
	    }
	}
	
	/// <summary>
	///   Looks up a localized string similar to Kvinde.
	/// </summary>
	public static string Female {
	    get {
		return ResourceManager.GetString("Female", resourceCulture);
	    }
	}
	
	/// <summary>
	///   Looks up a localized string similar to Venstre.
	/// </summary>
	public static string Left {
	    get {
		return ResourceManager.GetString("Left", resourceCulture);
	    }
	}
	
	/// <summary>
	///   Looks up a localized string similar to Mand.
	/// </summary>
	public static string Male {
	    get {
		return ResourceManager.GetString("Male", resourceCulture);
	    }
	}
	
	/// <summary>
	///   Looks up a localized string similar to Ingen.
	/// </summary>
	public static string None {
	    get {
		return ResourceManager.GetString("None", resourceCulture);
	    }
	}
	
	/// <summary>
	///   Looks up a localized string similar to H¯jre.
	/// </summary>
	public static string Right {
	    get {
		return ResourceManager.GetString("Right", resourceCulture);
	    }
	}
	
	/// <summary>
	///   Looks up a localized string similar to Udefineret.
	/// </summary>
	public static string Undefined {
	    get {
		return ResourceManager.GetString("Undefined", resourceCulture);
	    }
	}
	
	/// <summary>
	///   Looks up a localized string similar to Unknown.
	/// </summary>
	public static string Unknown {
	    get {
		return ResourceManager.GetString("Unknown", resourceCulture);
	    }
	}

	public static string AC {
	    get {
		return ResourceManager.GetString("AC", resourceCulture);
	    }
	}

	public static string BC {
	    get {
		return ResourceManager.GetString("BC", resourceCulture);
	    }
	}

	public static string SF {
	    get {
		return ResourceManager.GetString("SF", resourceCulture);
	    }
	}

	public static string Binaural {
	    get {
		return ResourceManager.GetString("Binaural", resourceCulture);
	    }
	}

	public static string Unaided {
	    get {
		return ResourceManager.GetString("Unaided", resourceCulture);
	    }
	}

	public static string Aided {
	    get {
		return ResourceManager.GetString("Aided", resourceCulture);
	    }
	}

	public static string Aided1 {
	    get {
		return ResourceManager.GetString("Aided1", resourceCulture);
	    }
	}

	public static string Aided2 {
	    get {
		return ResourceManager.GetString("Aided2", resourceCulture);
	    }
	}

	public static string TinnitusComplete {
	    get {
		return ResourceManager.GetString("TinnitusComplete", resourceCulture);
	    }
	}

	public static string TinnitusPartial {
	    get {
		return ResourceManager.GetString("TinnitusPartial", resourceCulture);
	    }
	}

	public static string TinnitusReduced {
	    get {
		return ResourceManager.GetString("TinnitusReduced", resourceCulture);
	    }
	}

	public static string TinnitusAbsent {
	    get {
		return ResourceManager.GetString("TinnitusAbsent", resourceCulture);
	    }
	}

	public static string TinnitusNone {
	    get {
		return ResourceManager.GetString("TinnitusNone", resourceCulture);
	    }
	}

	public static string TinnitusExacerbation {
	    get {
		return ResourceManager.GetString("TinnitusExacerbation", resourceCulture);
	    }
	}

    }
}
