namespace LormeMex.Parsers.iCloud
{
    /// <summary>
    /// One file of a cloud backup snapshot.
    /// </summary>
    public class FileEx
    {
    }
}
