/// <summary>
/// One room entry, indexed in mDicRoomList by type id and then room id.
/// </summary>
public class RoomData
{
    public int mTypeID;//房间作用：sending，选择等等
    public int mRoomID;//房间编号
	public string mRoomName;//房间名，test时候用到
    public uint mMusicID;//音乐 id
    public byte mRoomModel;//房间模式：分队模式，个人模式....
    public byte mMaleNum;//男生人数
    public byte mFemaleNum;//女生人数
    public int mCreateTime;//该房间创建时间点
    public uint mChannelID;//频道id，表示住在哪个城市。
    public byte mIsDancing;    //是否正在跳舞
}

/// <summary>
/// Partial refresh of a room; unlike RoomData, the dancing flag here is a bool.
/// </summary>
public class RefashRoomData
{
    public int mTypeID;//房间作用：sending，选择等等
    public int mRoomID;//房间编号
    public uint mMusicID;//音乐 id
    public byte mRoomMode;//房间模式：分队模式，个人模式....
    public byte mMaleNum;//男生人数
    public byte mFemaleNum;//女生人数
    public bool mIsDancing;    //是否正在跳舞
}

public class GestureData
{
    public int songID=0;
    public int gesture_num=0;
    public System.Collections.ArrayList  gestureList = new System.Collections.ArrayList();
}
