/*
 * Builder actions: Add (0, the default) or Del (1).
 */
namespace LormeMex.Parsers.iTunesCDB.Sync
{
    public enum BuilderType
    {
        Add,
        Del
    }
}
