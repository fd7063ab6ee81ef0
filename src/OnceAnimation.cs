/*
 * Plays a one-shot effect made of a sprite animation, a legacy Animation and/or child particle
 * systems, then deactivates or destroys its object when the effect ends. initialize restarts
 * whatever animation and particles are present. The end comes either from animation events
 * (EndAnimation, EndAnimationUI) or from the m_lifetime timer in Update, and each of these sets
 * m_life to -1 unless m_isIgnoreDisable is set, and passes the object name to onEndAnimation.
 * While the object lives, Update fades the sprite by the rate that an AlphaBlend event sets and
 * copies the follow target's position. OnEnable clears onEndAnimation, so handlers must be
 * attached again after each enable.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMotion2D;

public class OnceAnimation : MonoBehaviour
{
	#region 맴버변수
	private SpriteAnimation 		m_anim;
	private Animation				m_animUI;
	[SerializeField] private bool	m_isDestory;
	/// <summary>
	/// Starts at 1, initialize sets it to 0, and -1 marks the end, at which point Update removes
	/// the object.
	/// </summary>
	private int 					m_life 					= 1;
	[SerializeField] private bool	m_isIgnoreDisable;

	// 효과음
	[SerializeField] private AudioClip m_clip;
	/// <summary>
	/// Seconds until a timed end; 0 or less turns the timer off.
	/// </summary>
	[SerializeField] private float m_lifetime;
	#endregion 맴버변수

	#region 포드컴포넌트 획득
	private EasyMotion2D.SpriteRenderer 			m_renderer;

	/// <summary>
	/// Alpha removed per second once an AlphaBlend event sets it; 0 means no fade.
	/// </summary>
	private float					m_alphaBlendFactor = 0;
	#endregion 포드컴포넌트 획득

	private float					m_timerLife;


	public delegate void onAnimationDelegate(string strName);

	public onAnimationDelegate		onEndAnimation;		// 애니메이션이 완료되면 이벤트 델리게이트를 요청한다.

	public onAnimationDelegate		onEventAnimation;	// 유니티상 임의의 수치관련 이벤트 발생에 따라 델리게이트 요청

	public GameObject				m_obFollowObject;



	// Use case : on Awake

	List<float>						initialSizes = new List<float>();
	/// <summary>
	/// Caches each particle system's startSize and, when it has a renderer, its lengthScale and
	/// velocityScale, in that order; UpdateParticleSize reads them back in the same order. Two
	/// systems that both have renderers store six values.
	/// </summary>
	void Awake()
	{
		// cache initial size before scaling
		var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach( var particle in particles )
		{
			initialSizes.Add( particle.startSize);
			var psRenderer = particle.GetComponent<ParticleSystemRenderer>();
			if( psRenderer )
			{
				initialSizes.Add( psRenderer.lengthScale );
				initialSizes.Add( psRenderer.velocityScale );
			}
		}
	}



	// Use case : on Start
	// Condition : { object.SetActive(true) }

	void Start()
	{
		m_anim = GetComponent<SpriteAnimation>();
		m_renderer = GetComponent<EasyMotion2D.SpriteRenderer>();
		m_animUI = GetComponent<Animation>();
	}



	// Use case : on Enable
	// Condition : object.SetActive(true)

	void OnEnable()
	{
		// Clearing the delegate stops a re-enabled object from calling handlers that were attached
		// before it was disabled.
		onEndAnimation = null;
		m_alphaBlendFactor = 0;
		
		if(m_renderer != null)
			m_renderer.color = Color.white;
	}



	// Use case : on Disable
	// Condition : object.SetActive(false)

	void OnDisable()
	{
		m_obFollowObject = null;
	}



	void OnDestroy()
	{
	}



	// Use case : if there's no Animation-Component, execute only partilcles in there.

	public void initialize( bool isDestory)
	{
		m_isDestory = isDestory;
		m_life	= 0;
		m_timerLife = 0.0f;

		// A SpriteAnimation takes priority, and the legacy Animation is used only when none is
		// found. Both fields are cached in Start, so before Start only the particles restart.
		if(m_anim != null)
		{
			m_anim.StopAll();
			m_anim.Play();
		}
		else if(m_animUI != null)
		{
			m_animUI.Stop();
			m_animUI.Play();
		}

		// particle play
		var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach( var particle in particles )
		{
			particle.Stop();
			particle.Play();
		}
	}


	// Use case : on Update
	// Condition : allway game running

	void Update()
	{
		if(m_lifetime > 0.0f)
		{
			m_timerLife += Time.deltaTime;
			
			// Example: with m_lifetime 1.5 at 60 fps, the timer passes 1.5 after about 90 frames
			// and resets to 0. With m_isIgnoreDisable set, the callback repeats every 1.5 s while
			// the object stays alive.
			if(m_timerLife >= m_lifetime)
			{
				m_timerLife = 0.0f;
				if(!m_isIgnoreDisable)
					m_life = -1;
				
				if(onEndAnimation != null) 
					onEndAnimation(gameObject.name);
			}
		}
		
		if(m_life<0)
		{
			// m_isDestory chooses between destroying the object at once and only deactivating it
			// for reuse.
			if(m_isDestory)
				DestroyImmediate(gameObject);
			else
				gameObject.SetActive(false);
		}
		else
		{
			if(m_alphaBlendFactor>0 && m_renderer != null)
				m_renderer.color.a -= Time.deltaTime * m_alphaBlendFactor;
			
			if(m_obFollowObject != null)
				transform.localPosition = m_obFollowObject.transform.localPosition;
		}
	}

	/// <summary>
	/// Passes a sprite animation event on to onEventAnimation, with the object name.
	/// </summary>
	private void EventAnimation( SpriteAnimationEvent evt)
	{
		if(onEventAnimation != null)
			onEventAnimation(gameObject.name);
	}


	/**********************************************************************************
	 * PlaySound
	 * @brief 애니메이션 - 사운드 이벤트
	 * @param evt : 전달받은 이벤트 파라미터
	 **********************************************************************************/
	private void PlaySound(SpriteAnimationEvent evt)
	{
		if(m_clip != null)
			AudioManager.Instance.PlayAudioClip(m_clip);
	}


	/**********************************************************************************
	 * AlphaBlend
	 * @brief 애니메이션 - 페이드아웃 이벤트 : evtam.floatparameter
	 * @param evt : 전달받은 이벤트 파라미터
	 **********************************************************************************/
	private void AlphaBlend(SpriteAnimationEvent evt)
	{
		m_alphaBlendFactor = evt.floatParameter;
	}



	private void EndAnimation( SpriteAnimationEvent evt)
	{
		if(!m_isIgnoreDisable)
			m_life = -1;
		
		if(onEndAnimation != null) 
			onEndAnimation(gameObject.name);
	}
	/// <summary>
	/// Does the same as EndAnimation but takes no parameter, so it can serve an event that carries
	/// no argument.
	/// </summary>
	private void EndAnimationUI()
	{
		if(!m_isIgnoreDisable)
			m_life = -1;
		
		if(onEndAnimation != null) 
			onEndAnimation(gameObject.name);
	}

	private void OnceAnimationEvent( SpriteAnimationEvent evt)
	{
		// Looks up the GameState-tagged object on every call; if none exists, FindWithTag returns
		// null and the SendMessage call throws.
		GameObject.FindWithTag("GameState").SendMessage("OnceAnimationEvent", gameObject.name);
	}



	/// <summary>
	/// Rescales each particle system from the sizes cached in Awake, multiplied by localScale.x; a
	/// startSize of 0.5 at scale 2 becomes 1.0. The child systems must be the same set, in the same
	/// order, as in Awake, because the index walks the cache in step with them.
	/// </summary>
	public void UpdateParticleSize()
	{
		int initialParticleSizeIndex = 0;
		var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach( var particle in particles )
		{
			particle.startSize = initialSizes[initialParticleSizeIndex++] * gameObject.transform.localScale.x;
			var psRenderer = particle.GetComponent<ParticleSystemRenderer>();
			if( psRenderer )
			{
				psRenderer.lengthScale = initialSizes[initialParticleSizeIndex++] * gameObject.transform.localScale.x;
				psRenderer.velocityScale = initialSizes[initialParticleSizeIndex++] * gameObject.transform.localScale.x;
			}
		}
	}
}
