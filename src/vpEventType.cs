/// <summary>
/// Event kinds numbered from kNone 0: basic events up to kGameOver 7, then custom timing, show,
/// partner and celebration events; kCount is 33, one past KNewGameOver.
/// </summary>
public enum vpEventType : int
{
    //基本事件类型
	kNone = 0,	
    kReady,
    kStart,
    kNormal,
    kSpecial,
    kSpecialEnd,
    kShowParticle,	// 显示粒子
    kGameOver,

    /*自定义事件类型*/
    kBoyTime,
    kGirlTime,
    kShowTimeOver,
    kRomanticTime,
    kRomanticTimeOver,
    kKissTime,	

    kPlayerShow1,   
    kPlayerShow2,
    kPlayerShow3,
    kPlayerShow4,
    kPlayerShow5,
    kPlayerShow6,

    kPlayerPartnerShow1,
    kPlayerPartnerShow2,
    kPlayerPartnerShow3,
    kPlayerPartnerShow4,
    kPlayerPartnerShow5,
    kPlayerPartnerShow6,
    kPlayerShowOver,
    kSelectedPartner,
    kSelectedPartnerOver,
	
	kDoubleDanceCelebrate, // 双人舞庆祝
	kRmaticTimeAnimOpen,	//浪漫时刻开始
	kRmaticTimeAnimClose,	//浪漫时刻结束
	KNewGameOver,

    kCount
};
