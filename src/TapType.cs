public enum TapType : int
{
    /// <summary>
    /// Implicit values run -2 to 2, so kNone is 0 and kTap 1.
    /// </summary>
    kDestory = -2,	// 消失
    kPlaceholder,	// 占位
    kNone,			// 无
    kTap,			// 单击
    kContinuous,	// 连续击打

    kItem = 10,		// 道具
    kTool = 50,		// 工具
};
