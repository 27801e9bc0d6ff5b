/*
 * Empty base type that every CSV table row class derives from.
 */
namespace RenlaVia
{
    public class ConfigData
    {
    }
}
