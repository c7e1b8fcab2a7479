 /*
  * Pediatric view-options singleton; it declares no members of its own.
  */
 namespace BriteMex.Plugin.Aud.Data.Configuration;

public class PediatricViewOptions : BaseViewOptionsSingleton<PediatricViewOptions>, IPediatricViewOptions
{
}
