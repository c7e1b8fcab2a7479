/*
 * Keeps the list of FreeStyle setups and one control-panel setup, and turns changes to either into
 * Notify calls with a MeasurementSettingsId. Neither field is ever reassigned, so the
 * constructor's event subscriptions stay attached. Bulk loads copy contents in through
 * InitializeMeasSetups and Initialize. During a bulk load, suppressEvents mutes the per-item
 * handlers so that one notification follows the whole load. ChangeSetup, DeleteSetup and MoveSetup
 * find a setup by its unique id and do nothing when no setup matches.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	/// <summary>
	/// Settings related to FreeStyle measurements.
	/// </summary>
	[XmlRoot( Namespace = Namespace )]
	public class FreeStyleMeasSettings : HitMeasurementSettingBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public FreeStyleMeasSettings()
		{
			// Every new settings object rewinds the shared palette cursors, including the copy
			// made in CloneTyped, so color assignment restarts at the first color.
			FreeStyleColorStyle.Instance.Reset();

			measSetups=new FreeStyleSetups();
			measSetups.CollectionChanged += measSetups_CollectionChanged;
			
			controlPanelSetup = new FreeStyleMeasSetup();
			controlPanelSetup.OptionsChangedId += controlPanelSetup_OptionsChangedId;
		}

		private void measSetups_CollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
		{
			// suppressEvents is true only while InitializeMeasSetups runs, so its Clear and each
			// Add do not each send a notification.
			if( suppressEvents ) 
				return;
			Notify( MeasurementSettingsId.FreeStyleSetups, this );
		}
		private void controlPanelSetup_OptionsChangedId( object sender, EventArgsId<MeasurementSettingsId> e )
		{
			if( suppressEvents ) 
				return;
			Notify( MeasurementSettingsId.FreeStyleControlPanel, this );
		}
		private void InitializeMeasSetups( FreeStyleSetups src )
		{
			try
			{
				suppressEvents = true;
				measSetups.Clear();
				foreach( var t in src )
				{
					measSetups.Add( t.CloneTyped( true, true ) );
				}
			}
			finally
			{
				// The finally block clears the flag even if copying an entry throws. Without it,
				// later list changes would stay silent.
				suppressEvents = false;
			}
			Notify( MeasurementSettingsId.FreeStyleSetups, this );
		}

		private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";

		private FreeStyleMeasSetup controlPanelSetup;
		/// <summary>
		/// The last setup used in run state.
		/// </summary>
		[GlobalizedProperty( nameof( ControlPanelSetup ), Table = stringTable, Category = "SetupCategory" )]
		public FreeStyleMeasSetup ControlPanelSetup
		{
			get
			{ 
				return controlPanelSetup;
			}
			set
			{
				// A null value is ignored. Any other value is copied into the existing object,
				// because replacing that object would drop the OptionsChangedId subscription made
				// in the constructor.
				if( value == null )
					return;
				controlPanelSetup.Initialize( value );
			}
		}

		public void SetControlPanelSetup( FreeStyleMeasSetup template )
		{
			// The control panel is updated from the template first, and the template's id is then
			// recorded as the preferred one. Notify is then called directly.
			ControlPanelSetup.MyInitialize( template, true, true );
			DataHandler.Instance.SetPreferredFreeStyleUniqueId( template.GetUniqueId() );
			Notify( MeasurementSettingsId.FreeStyleControlPanel, this );
		}


		private readonly FreeStyleSetups measSetups;
		/// <summary>
		/// List of FreeStyle measurement setups
		/// </summary>
		[XmlArray]
		[GlobalizedProperty( nameof( MeasSetups ), Table = stringTable, Category = "SetupCategory" )]
		public FreeStyleSetups MeasSetups
		{
			get
			{
				return measSetups;
			}
			set
			{
				InitializeMeasSetups( value );
				Notify( MeasurementSettingsId.FreeStyleSetups, this );
			}
		}

		public void ChangeSetup( int uniqueId,System.Action<FreeStyleMeasSetup> modification )
		{
			// Takes the first setup with a matching unique id. If none matches, the list is left
			// alone and no FreeStyleSetup notification is sent.
			var setup = MeasSetups.Where( m => m.GetUniqueId()==uniqueId ).FirstOrDefault();
			if( setup != null )
			{
				modification( setup );
				Notify( MeasurementSettingsId.FreeStyleSetup, this );
			}
			// This check is separate from the list lookup, so a control-panel setup that shares
			// the id gets the same modification.
			if( ControlPanelSetup.GetUniqueId() == uniqueId )
			{
				modification( ControlPanelSetup );
			}
		}

		public void DeleteSetup( int uniqueId )
		{
			OdsTrace.Instance.WriteVerbose( "DeleteSetup( UniqueId = "+uniqueId+" )" );
			var setup = MeasSetups.Where( m => m.GetUniqueId() == uniqueId ).FirstOrDefault();
			if( setup != null )
			{
				// Remove raises CollectionChanged, which reaches measSetups_CollectionChanged and
				// sends the FreeStyleSetups notification.
				MeasSetups.Remove( setup );
			}
		}

		public void MoveSetup( int uniqueId, int offset )
		{
			OdsTrace.Instance.WriteVerbose( "MoveSetup( UniqueId = " + uniqueId + " ): "+offset );
			var setup = MeasSetups.Where( m => m.GetUniqueId() == uniqueId ).FirstOrDefault();
			if( setup != null )
			{
				int index = MeasSetups.IndexOf( setup );
				// Example with 5 setups: index 3 plus offset 4 gives 7, which is clamped to 4.
				// Index 1 plus offset -5 gives -4, which is clamped to 0.
				int destinationIndex = index + offset;

				if( destinationIndex < 0 )
					destinationIndex = 0;
				if( destinationIndex >= MeasSetups.Count )
					destinationIndex = MeasSetups.Count-1;

				MeasSetups.Move( index, destinationIndex );
			}
		}

		public FreeStyleMeasSettings CloneTyped()
		{
			// The new object's constructor builds its own collection and control panel and wires
			// their handlers, and the copy is then filled into those.
			FreeStyleMeasSettings copy = new FreeStyleMeasSettings();
			copy.InitializeMeasSetups( MeasSetups );
			copy.ControlPanelSetup.Initialize( ControlPanelSetup );
			return copy;
		}
		public override object Clone()
		{
			return CloneTyped();
		}
		public override void Initialize(object initialObject)
		{
			// If the argument is not a FreeStyleMeasSettings or its list is null, nothing changes
			// and no notification is sent.
			var settings = initialObject as FreeStyleMeasSettings;
			if (settings != null && settings.MeasSetups != null)
			{
				InitializeMeasSetups( settings.MeasSetups );
				ControlPanelSetup.Initialize( settings.ControlPanelSetup );
				// notify settings ControlPanelSetup
				Notify( MeasurementSettingsId.FreeStyleControlPanel, this );
				Notify( MeasurementSettingsId.FreeStyleSetups, this );
			}
		}
	}
}
