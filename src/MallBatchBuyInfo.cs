/// <summary>
/// 道具id(UInt16) + 道具个数(Byte) + 购买天数(Byte) 
/// 组成3个字段的一次性批量购物车, 请生成新的对象进行操作
/// </summary>
public class MallBatchBuyInfo : System.Object
{
    public ushort	itemMallID		= 	0;		//itemMallID        商城中的ID
    public byte		itemNumber		= 	0;		//itemNumber        任意购买数量数量
    public byte		itemTime        = 	1;	    //itemTime          购买时间
}
