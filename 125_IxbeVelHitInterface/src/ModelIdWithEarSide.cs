/*
 * Aggregate identifier that adds an ear side to the base module id.
 */
using System;
using System.Runtime.Serialization;

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.Interface
{
	[DataContract]
	public class ModelIdWithEarSide : AggregateId
	{
		public ModelIdWithEarSide(Guid moduleId, Ear earSide) : base(moduleId)
		{
			EarSide = earSide;
		}

		[DataMember]
		public Ear EarSide { get; private set; }
	}

	/// <summary>
	/// GL and GR share values with Left and Right, so parsing "GL" yields Left.
	/// </summary>
	[DataContract]
	public enum Ear
	{
		[EnumMember]
		Left,
		[EnumMember]
		Right,
		// names the HIT presentation (319) uses
		GL = Left, GR = Right,
	}
}
