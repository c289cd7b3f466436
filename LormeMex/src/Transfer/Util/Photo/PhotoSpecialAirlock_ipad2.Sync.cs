using System.IO;

namespace LormeMex.Transfer.Util.Photo
{
    public partial class PhotoSpecialAirlock_ipad2
    {
        /// <summary>
        /// Reads the source image and writes each of this device's thumbnail formats into its
        /// .ithmb file under targetPath; true when every format was written.
        /// </summary>
        public override bool CreateSyncImage(string targetPath)
        {
            imgByte = File.ReadAllBytes(_sourceImgPath);
            bool written = true;
            written &= WriteIthmb(targetPath, "4032_32X32", Createithmb_32_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4031_336X336", Createithmb_4031_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4131_120X120", Createithmb_4131_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4132_240X240", Createithmb_4132_Image(imgByte), _airlockImgId, out sourceoffset);
            written &= WriteIthmb(targetPath, "4140_158X158", Createithmb_4140_Image(imgByte), _airlockImgId, out sourceoffset);
            return written;
        }
    }
}
