/*
 * Source kinds for an information factory: Backup (0, the default) or Service (1).
 */
namespace LormeMex.Parsers.Information.Factory
{
    public enum FactoryType
    {
        Backup,
        Service
    }
}
