/*
 * Pipe direction for backup or restore; BackUp is 0 and the default.
 */
namespace LormeMex.Parsers.Backup
{
    public  enum PipeType
    {
        BackUp,
        Restore
    }
}
