/// <summary>
/// Camera viewpoint kinds: none, scene point, player point; kCount is 3.
/// </summary>
public enum ICameraType : int
{
    kNone = 0,
    kScenePoint,	// 场景视角
    kPlayerPoint,   // 玩家视角
    kCount,
};
