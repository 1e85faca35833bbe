/*
 * Platform codes sit above 0xFFFF, which leaves the low bits free for DeviceType values.
 */
namespace CoreSDK
{
    public enum Platform
    {
        ANDROID = 0x010000,
        IOS = 0x020000,
        WINPHONE = 0x040000,
        WEB = 0x100000,
    }
}
