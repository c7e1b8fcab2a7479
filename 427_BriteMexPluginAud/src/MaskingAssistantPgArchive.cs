namespace BriteMex.Plugin.Aud
{
}
