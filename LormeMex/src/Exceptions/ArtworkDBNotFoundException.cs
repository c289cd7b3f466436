/*
 * An exception for a missing artwork database: it passes key "Ex_ArtworkDBNotFound" and no
 * arguments to its base, then sets Category.
 */
namespace LormeMex.Exceptions
{
    public class ArtworkDBNotFoundException : BaseCalrivioTransLibException
    {
        public ArtworkDBNotFoundException() : base("Ex_ArtworkDBNotFound", new string[0])
        {
            base.Category = "Artwork Problem";
        }
    }
}
