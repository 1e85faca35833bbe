namespace CoreSDK
{
    public enum GameType
    {
        /// <summary>
        /// Each category is its own bit above 0xFFFF, leaving the low bits for game indices.
        /// </summary>
        SPEED = 0x10000, //闪记游戏
        FOCUS = 0x20000, //专注游戏
        MEMOERY = 0x40000, //记忆游戏
        LOGIC = 0x80000, //逻辑游戏
        OTHERS = 0x100000, //其他类游戏
    }
}
