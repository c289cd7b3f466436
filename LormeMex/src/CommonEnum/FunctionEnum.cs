/*
 * Feature bits: each member is a distinct power of two from 1 to 1024, so a set of features fits
 * in one int built with OR, for example SupportApp | SupportMedia is 17.
 */
namespace LormeMex.CommonEnum
{
    public enum FunctionEnum
    {
        SupportApp = 1,
        SupportFileSystem = 2,
        SupportIOS = 4,
        SupportIPod = 8,
        SupportMedia = 16,
        SupportWifi = 32,
        SupportMultiDevice = 64,
        SupportiTunesLib = 128,
        SupportStorage = 256,
        SupportAth = 512,
        NeedRegister=1024

    }
}
