/*
 * Game identifiers built by adding a small index to a GameType category base, so FOLDING is
 * 0x10000 + 1 = 0x10001.
 */
namespace CoreSDK
{
    public enum GameID
    {
        FOLDING = (int)GameType.SPEED + 0x01,
        SPEEDMATCH_1BACK = (int)GameType.SPEED + 0x02,
    }
}
