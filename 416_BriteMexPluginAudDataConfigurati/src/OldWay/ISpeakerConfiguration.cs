namespace BriteMex.Plugin.Aud.Data.Configuration.OldWay
{
}
