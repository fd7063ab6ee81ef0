/*
 * An obstacle that can spawn a gem or rune piece from the pool at its item marker. It gives one
 * distance point when the player's x passes it, and deactivates once it is 700 units behind.
 */
using UnityEngine;

public class GAdventureObstacle : MonoBehaviour {
	[SerializeField] private GameObject m_obItemPos;
	private bool m_isPassed;

	// Use this for initialization
	void Awake () {
	}

	void Start()
	{
	}

	void OnEnable()
	{
		// Reset on every activation because pooled obstacles are reused; without it, a recycled
		// obstacle would never score again.
		m_isPassed = false;
	}

	void Initialize(int obj)
	{
		if(obj == 1)
		{
			GameObject item = GameAdventure.Instance.CreateObjectOfPool("Prefabs/Adventure/ObjectGem", m_obItemPos.transform.position, GameAdventure.Instance.transform);
			item.SendMessage("Initialize",obj);			
		} 
		else if(obj == 2)
		{
			GameObject item = GameAdventure.Instance.CreateObjectOfPool("Prefabs/Adventure/ObjectRunePiece", m_obItemPos.transform.position, GameAdventure.Instance.transform);
			item.SendMessage("Initialize", obj);
		}
	}
	
	void FixedUpdate () {
		if(GameAdventure.Instance.GetPlayer.transform.localPosition.x > transform.localPosition.x && !m_isPassed)
		{
			m_isPassed = true;
			GameAdventure.Instance.GetPlayer.runMeter++;
			GameAdventure.Instance.play_wave("mgame_success", 1.0f);
		}
		else if(transform.localPosition.x + 700.0f < GameAdventure.Instance.GetPlayer.transform.localPosition.x)
		{		
			gameObject.SetActive(false);
		}
	}
}
