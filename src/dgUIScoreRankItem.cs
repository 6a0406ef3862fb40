/*
 * One row of the ranking. updateRank places the row (rank 3 sits 2 × 70 = 140 units down) and sets
 * the RankNo sprite, the name and the score; hide moves the row 10000 units down instead of
 * deactivating it.
 */
using UnityEngine;

public class dgUIScoreRankItem : MonoBehaviour
{
	//prefab
	public UILabel       m_nameLabel;
	public UILabel       m_scoreLabel;
	public UISprite      m_rankSprite;
	
	public static int DISTANCE_BETWEEN_ITEM = 70;
	
	public void updateRank( int rank, string name, int score )
	{
		transform.localPosition = Vector3.down * ( rank - 1 ) * DISTANCE_BETWEEN_ITEM;
		m_rankSprite.spriteName = "RankNo" + rank.ToString();
		m_nameLabel.text = name;
		m_scoreLabel.text = score.ToString();
	}
	
	public void hide()
	{
		transform.localPosition = Vector3.down * 10000f;
	}
}
