using System;
using System.Reflection;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.OTObase
{
    /// <summary>
    /// Support for the OTObase patient database. OTObase is present when its integration API is
    /// installed; this build carries no binding to that API, so a present OTObase is reported and
    /// left alone.
    /// </summary>
    internal class OTObaseSupport
    {
        private const string IntegrationApi = "OTObase.Integration.ModuleAPI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=1210c80a24e6d70b";

        private static OTObaseSupport instance;

        internal event EventHandler<NoahNotificationEventArgs> NoahNotificationEvent;

        internal static void CreateInstance()
        {
            if (!IsOTObasePresent())
                throw new NotSupportedException("OTObase not present");
            throw new NotSupportedException("OTObase found, but this build has no OTObase integration");
        }

        internal static OTObaseSupport Instance
        {
            get
            {
                if (instance == null)
                    throw new Exception("OTObase not present");
                return instance;
            }
        }

        internal static bool IsOTObasePresent()
        {
            try
            {
                Assembly.ReflectionOnlyLoad(IntegrationApi);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
