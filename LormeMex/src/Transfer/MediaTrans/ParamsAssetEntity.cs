
namespace LormeMex.Transfer.MediaTrans
{
    /// <summary>
    /// Parameters naming one media asset: its ID and its media type as text.
    /// </summary>
    public class ParamsAssetEntity
    {
        /// <summary>
        /// for photo backup
        /// </summary>
        public string AssetID { get; set; }

        /// <summary>
        /// 多媒体类型
        /// </summary>
        public string MediaTypeStr { get; set; }
    }
}
