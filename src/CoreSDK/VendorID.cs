/*
 * Vendor identifiers; only DEFAULT, with the value zero, is defined here.
 */
namespace CoreSDK
{
    public enum VendorID
    {
        DEFAULT = 0,
    }
}
