/*
 * Exposes the device API's GetXmlFileData as a static helper and returns the byte array that call
 * produces for path, unchanged.
 */
using System;

namespace IPhoneConnector
{
    public static class UtilityTool
    {
        #region GetXmlFileData

        /// <summary>
        /// 读入xml文件
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>文件类容字节数组</returns>
        public static Byte[] GetXmlFileData(String path)
        {
            return AppleMobileDeviceAPI.GetXmlFileData(path);
        }

        #endregion
    }
}
