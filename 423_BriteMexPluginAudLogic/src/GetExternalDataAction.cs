/*
 * Runs an external process and, on success, hands the set XML path to the owning service's
 * FromLinkXml; success does nothing if either setter was never called.
 */
namespace BriteMex.Plugin.Aud.Logic
{
	internal class GetExternalDataAction : ExternalAction
	{
		AudService owner;
		string xmlPath;

    internal GetExternalDataAction(string externalProcessName, string error1, string error2, string error3) :
      base(externalProcessName, error1, error2, error3)
    { }

    internal AudService Owner
		{
			set { owner = value; }
		}
		internal string XmlPath
		{
			set { xmlPath = value; }
		}
		
		internal override void OnSuccess()
		{
			if(owner != null && xmlPath != null)
				owner.FromLinkXml(xmlPath);
		}
	}
}
