/*
 * Device form-factor values in the low bits, added to Platform values to build PlatformID.
 */
namespace CoreSDK
{
    public enum DeviceType
    {
        Phone = 0x01,
        Pad = 0x02,
    }
}
