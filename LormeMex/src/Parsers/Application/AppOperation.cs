/*
 * App actions: install (0, the default) and remove (1).
 */
namespace LormeMex.Parsers.Application
{
    public enum AppOperation
    {
        install,
        remove
    }
}
