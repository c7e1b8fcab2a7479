/*
 * Observable list of FreeStyle setups whose change events FreeStyleMeasSettings turns into
 * settings notifications.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	[XmlRoot( Namespace = HitMeasurementSettingBase.Namespace )]
	public class FreeStyleSetups: ObservableCollection<FreeStyleMeasSetup>
	{
	}
}
