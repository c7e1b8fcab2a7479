/*
 * Exposes three localized short labels as static properties; IPShort returns the InsertPhone
 * resource.
 */
using BriteMex.Plugin.Aud.UI.Properties;
using BriteMex.Data.Audiogram;

namespace BriteMex.Plugin.Aud.UI
{
    public class ResourceProvider
    {
    	public static string ACShort
    	{
    		get { return StringResource.ACShort; }
    	}

    	public static string BCShort
    	{
    		get { return StringResource.BCShort; }
    	}

    	public static string IPShort
    	{
    		get { return StringResource.InsertPhone; }
    	}
    }
}
