namespace BriteMex.Plugin
{
}
