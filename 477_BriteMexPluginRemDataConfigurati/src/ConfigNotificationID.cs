namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>List of gui elements that may affect the graph plot </summary>
    public enum ConfigNotificationID
    {
        /// <summary>Default value / Do not alert on this event</summary>
        Unspecified = 0,

        /// <summary>User indicated via configuration GUI that Reur tab 
        /// shall be shown in REM even if the selected fitting rule do not apply individual Reur measurements</summary>
        RemTestTabs_ShowReur, 

        /// <summary>User indicated via configuration GUI that Reor tab 
        /// shall be shown in REM even if the selected fitting rule do not apply individual Reor measurements</summary>
        RemTestTabs_ShowReor,

        /// <summary>User indicated via configuration GUI that Rear tab 
        /// shall be shown in REM even if the selected fitting rule do not apply Rear measurements</summary>
        RemTestTabs_ShowRear,

        /// <summary>User indicated via configuration GUI that Noise tab 
        /// shall be shown in REM even if view context indicates PMP solution</summary>
        RemTestTabs_ShowNoiseReduction,

        /// <summary>User indicated via configuration GUI that Freestyle tab 
        /// shall be shown in REM</summary>
        RemTestTabs_ShowFreeStyle,

        /// <summary>User indicated via configuration GUI that Recd tab 
        /// shall be shown in REM</summary>
        RemTestTabs_ShowRecd,
    }

}
