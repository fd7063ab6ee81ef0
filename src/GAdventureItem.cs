/*
 * A pickup that hides itself once the player comes within 60 units. Type 1 adds a gem and type 2
 * adds a rune piece to both the run count and the saved total.
 */
using UnityEngine;

public class GAdventureItem : MonoBehaviour {
	private int m_itemType;
	
	// Use this for initialization
	void Awake () {
	
	}

	void Start()
	{
	}
	/// <summary>
	/// The type code comes through SendMessage from GAdventureObstacle.Initialize.
	/// </summary>
	void Initialize(int type)
	{
		m_itemType = type;
	}

	void FixedUpdate() {
		if ((GAdventurePlayer.Instance.transform.localPosition - transform.localPosition).magnitude < 60.0f)
		{
			if(m_itemType == 1)
			{
				GAdventurePlayer.Instance.takeGemCount++;
				GameDefine.Define._gemCount.Int++;				
				GameDefine.Define.Instance.save_information("Bd",false);
			} 
			else if(m_itemType == 2)
			{
				GAdventurePlayer.Instance.takeRuneCount++;
				GameDefine.Define._runePieceCount.Int++;
				GameDefine.Define.Instance.save_information("Cf",false);
			}
			gameObject.SetActive(false);
		}
	}
}
