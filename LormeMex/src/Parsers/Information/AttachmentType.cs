/*
 * Attachment kinds numbered 0 to 4; Video is 0 and therefore the default, not Unkown.
 */
namespace LormeMex.Parsers.Information
{
    /// <summary>
    /// 附件类型
    /// </summary>
    public enum AttachmentType
    {

        Video,
        Recording,
        Image,
        File,
        Unkown
    }
}
