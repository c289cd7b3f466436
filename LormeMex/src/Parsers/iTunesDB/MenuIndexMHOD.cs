namespace LormeMex.Parsers.iTunesDB
{
    /// <summary>
    /// The library menu index of a playlist (type 52), kept as its bytes.
    /// </summary>
    internal class MenuIndexMHOD : UnknownMHOD
    {
    }
}
