/*
 * Shows a ranking of up to six players in network mode. ScoreComparer orders PlayerInfo entries by
 * score, highest first. updateScore sorts the shared player list with it, stretches the white
 * background to fit the player count and fills one pooled dgUIScoreRankItem per rank.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

//排序
public class ScoreComparer:IComparer
{  
	public int Compare(object obj1,object obj2)  
	{
		// Returning -1 when the first score is larger puts higher scores earlier; equal scores
		// compare as 0.
		int i = ((PlayerInfo)obj1).m_score;
		int j = ((PlayerInfo)obj2).m_score;

		if( i>j)
		{
			return -1;
		}
		else if( i < j)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
}


public class dgUIScoreRankController:MonoBehaviour
{
	//prefab	
	public UISlicedSprite               m_bgSprite;			//白色的分数背景
	
	public dgUIScoreRankItem 			m_prefab_rankItem;
	
	
	
	private List<dgUIScoreRankItem>		m_itemList = new List<dgUIScoreRankItem>();	//分数条
	
	
	
	public static dgUIScoreRankController sInstance = null;
	
	void Awake()
	{
		// Outside network mode sInstance is not set and no items are created.
		if( dgDefine.IdanceModel == IsDanceModel.NetWork_Dance )
		{
			sInstance = this;
			m_itemList.Clear();
			// Six items are created once and then reused, so players past the sixth get no row.
			for( int index=0; index <6; ++index )
			{
				dgUIScoreRankItem item = Instantiate( m_prefab_rankItem ) as dgUIScoreRankItem;
				item.transform.parent = this.transform;
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = Vector3.zero;
				item.hide();
	
				m_itemList.Add( item );
			}			
		}
	}
	
	public void updateScore()
	{	    
		UpdatePlayerRankSort();	
        m_bgSprite.transform.localPosition = new Vector3(0f, dgUIScoreRankItem.DISTANCE_BETWEEN_ITEM/2f, 0f);
        // The height is 70 per player, taken from DISTANCE_BETWEEN_ITEM: 4 players give 280, with
        // the background raised by 35.
        m_bgSprite.transform.localScale = new Vector3(254f, dgUIScoreRankItem.DISTANCE_BETWEEN_ITEM * gStaticVarNew.instance.sPlayerInfoList.Count, 0f);
		for( int index = 0; index < m_itemList.Count; ++index )
		{            
			if( index < gStaticVarNew.instance.sPlayerInfoList.Count )
			{
				PlayerInfo info = ( PlayerInfo )gStaticVarNew.instance.sPlayerInfoList[ index ];
				// Ranks start at 1; hide() moves away the items past the player count.
				m_itemList[ index ].updateRank( index + 1, info.m_name, info.m_score );
			}
			else
			{
				m_itemList[ index ].hide();			
			}
		}	
	}

	public void UpdatePlayerRankSort()
	{
		IComparer myComparer = new ScoreComparer();
		gStaticVarNew.instance.sPlayerInfoList.Sort(myComparer);
		
		//更新玩家rank
		gStaticFun.UpdatePlayerRank();
	}
}
