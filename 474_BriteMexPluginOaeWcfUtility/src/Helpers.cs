/*
 * CalledViaEndPoint reports whether the current operation arrived on an endpoint whose address
 * contains the type's simple name; Host builds those addresses from full contract names.
 * Mismatched pairs are recorded. An active OperationContext is required.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public class Helpers
    {
        static List<Tuple<string, string>> errorPairs = new List<Tuple<string, string>>();

        public static bool CalledViaEndPoint(Type type)
        {
            string callBackUri = OperationContext.Current.Channel.LocalAddress.Uri.AbsoluteUri;
            if (callBackUri.Contains(type.Name))
            {
                return true;
            }
            errorPairs.Add(new Tuple<string, string>(callBackUri, type.Name));
            return false;
        }
    }

}
