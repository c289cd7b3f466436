/*
 * Empty class with no members, so instances carry no data.
 */
namespace LormeMex.Parsers.Information.Backup
{
    public class Backup_Message
    {
       
    }
}
