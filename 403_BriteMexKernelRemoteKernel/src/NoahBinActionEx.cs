/*
 * Converts between the Noah action types and their serializable Remote counterparts in both
 * directions. The implicit operators on both classes let callers assign one type to the other
 * directly. Each conversion copies every field and rebuilds the referenced-action tree
 * recursively.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Kernel.Data.Noah;

namespace BriteMex.Kernel.RemoteKernel
{
    internal class NoahBinActionEx : NoahBinaryAction
    {
        /// <summary>
        /// Wraps the incoming ActionData in an ActionDataEx so that the object later converts
        /// implicitly to RemoteActionData.
        /// </summary>
        public NoahBinActionEx(NoahBinaryAction nba)
            : base(new ActionDataEx(nba.ActionData), nba.PublicData, nba.PrivateData)
        {

        }

        /// <summary>
        /// The cast runs ActionDataEx's implicit operator from RemoteActionData, which converts the
        /// whole referenced-action tree.
        /// </summary>
        public NoahBinActionEx(RemoteBinAction rba)
            : base((ActionDataEx)rba.ActionData, rba.PublicData, rba.PrivateData)
        { }

        public static implicit operator RemoteBinAction(NoahBinActionEx binAction)
        {
            return new RemoteBinAction(new ActionDataEx(binAction.ActionData), binAction.PublicData, binAction.PrivateData);
        }

        public static implicit operator NoahBinActionEx(RemoteBinAction binAction)
        {
            return new NoahBinActionEx(binAction);
        }
    }

    internal class ActionDataEx : ActionData
    {
        public ActionDataEx(ActionData ad)
            : base(ad.ActionId, ad.ActionGroup, ad.Format, ad.FormatExt, ad.ModuleId, ad.DeviceType, ad.LastModifiedDate, ad.Description, ad.ReferencedActions)
        {
            WriteProtected = ad.WriteProtected;
        }

        public ActionDataEx(RemoteActionData rad)
        {
            // The data type is carried as its number through short. The RemoteDataType values must
            // therefore equal the Noah type codes.
            ActionId = new ActionId((NorsaVel.NoahDataTypeCodes.DataType)((short)rad.ActionId.DataType), rad.ActionId.DateTime);
            WriteProtected = rad.WriteProtected;
            ActionGroup = rad.ActionGroup;
            Format = rad.Format;
            FormatExt = rad.FormatExt;
            ModuleId = rad.ModuleId;
            DeviceType = rad.DeviceType;
            LastModifiedDate = rad.LastModifiedDate;
            Description = rad.Description;
            // A null ReferencedActions on the remote side becomes an empty collection, never null.
            Actions referencedactions = new Actions();
            if (rad.ReferencedActions != null)
            	foreach (RemoteActionData r_ad in rad.ReferencedActions)
                    referencedactions.Add(new ActionDataEx(r_ad));
            ReferencedActions = referencedactions;
        }

        public static implicit operator RemoteActionData(ActionDataEx aD)
        {
            RemoteActionId aid = new RemoteActionId();
            aid.DataType = (RemoteDataType)((short)aD.ActionId.DataType);
            aid.DateTime = aD.ActionId.DateTime;
            RemoteActions reactions = new RemoteActions();
            if(aD.ReferencedActions!=null)
				foreach (ActionData ad in aD.ReferencedActions)
				{
					// Adding an ActionDataEx to RemoteActions invokes the implicit conversion to
					// RemoteActionData, so nested actions convert recursively.
					reactions.Add(new ActionDataEx(ad));
				}
            return new RemoteActionData(aD.WriteProtected, aid, aD.ActionGroup,
                aD.Format, aD.FormatExt, aD.ModuleId, aD.DeviceType, aD.LastModifiedDate, aD.Description, reactions);
        }

        public static implicit operator ActionDataEx(RemoteActionData rad)
        {
            return new ActionDataEx(rad);
        }
    }
}
