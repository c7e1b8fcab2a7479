namespace BriteMex.Plugin.Aud.Data.Configuration
{
}
