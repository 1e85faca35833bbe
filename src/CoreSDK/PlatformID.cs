/*
 * Combined platform and device identifiers: a Platform value plus a DeviceType value, so IOS
 * 0x020000 plus Pad 0x02 gives 0x020002, while WEB carries no device part.
 */
using System;

namespace CoreSDK
{
    public enum PlatformID
    {
        WEB = (int)Platform.WEB,

        ANDROID_PHONE = (int)Platform.ANDROID + (int)DeviceType.Phone,
        ANDROID_PAD = (int)Platform.ANDROID + (int)DeviceType.Pad,

        IOS_PHONE = (int)Platform.IOS + (int)DeviceType.Phone,
        IOS_PAD = (int)Platform.IOS + (int)DeviceType.Pad,
    }
}
