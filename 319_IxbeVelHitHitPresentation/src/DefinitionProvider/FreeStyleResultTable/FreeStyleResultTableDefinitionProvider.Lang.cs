namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleResultTable
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;

    public partial class FreeStyleResultTableDefinitionProvider
  {
	    /// <summary>
	    /// Typed accessors for the string resources declared by the GenerateLangText attributes on
	    /// the outer class. Each key here must match one of those attributes, or the lookup fails
	    /// at run time.
	    /// </summary>
	    [ExcludeFromCodeCoverage]
	    private static class Lang
	    {

							
		    public static string Category()
		    {
			    // GetString resolves against the current UI culture and falls back to the neutral
			    // resources when no localized value exists.
			    var value = _rm.GetString("Category");
			    // A missing key is reported by throwing rather than by returning null, so a
			    // renamed or deleted resource fails on first use instead of showing an empty
			    // label.
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: Category");
			    }
			    return value;
		    }
							
		    public static string DisplayName()
		    {
			    var value = _rm.GetString("DisplayName");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
			    }
			    return value;
		    }
							
		    public static string ShowOnlyIfContent()
		    {
			    var value = _rm.GetString("ShowOnlyIfContent");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent");
			    }
			    return value;
		    }
							
		    public static string ShowOnlyIfContent_Description()
		    {
			    var value = _rm.GetString("ShowOnlyIfContent_Description");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent_Description");
			    }
			    return value;
		    }
							
		    public static string DefaultHeaderText()
		    {
			    var value = _rm.GetString("DefaultHeaderText");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: DefaultHeaderText");
			    }
			    return value;
		    }
							
		    public static string EarStateDisplayName()
		    {
			    var value = _rm.GetString("EarStateDisplayName");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: EarStateDisplayName");
			    }
			    return value;
		    }
							
		    public static string EarStateDescription()
		    {
			    var value = _rm.GetString("EarStateDescription");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: EarStateDescription");
			    }
			    return value;
		    }
							
		    public static string HeaderTextDisplayName()
		    {
			    var value = _rm.GetString("HeaderTextDisplayName");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: HeaderTextDisplayName");
			    }
			    return value;
		    }
							
		    public static string HeaderTextDescription()
		    {
			    var value = _rm.GetString("HeaderTextDescription");
			    if (value == null)
			    {
				    throw new InvalidOperationException("Could not find string resource with key: HeaderTextDescription");
			    }
			    return value;
		    }
		    /// <summary>
		    /// The base name must equal the namespace-qualified name of the embedded resource built
		    /// from the outer class; renaming the class or moving the namespace without updating it
		    /// makes every accessor throw.
		    /// </summary>
		    static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Hit.HitPresentation.DefinitionProvider.FreeStyleResultTable.FreeStyleResultTableDefinitionProvider", typeof(FreeStyleResultTableDefinitionProvider).Assembly);
    }
  }
}
