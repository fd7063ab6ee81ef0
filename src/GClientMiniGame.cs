/*
 * Flying minigame target. Initialize places it on a random edge of a box 900 wide by 1400 tall,
 * centred on the origin, and aims it at a random point on the opposite edge. Update moves it at a
 * speed that grows with the shared kill count. It parks and deactivates itself once it crosses the
 * far edge or after SetDie. The global pause flag or SetDisable freezes it, which also delays that
 * deactivation.
 */
using UnityEngine;

public class GClientMiniGame : GClient {
    /// <summary>
    /// This counter is shared by all instances and read in Initialize: each kill adds 10 to the
    /// starting speed.
    /// </summary>
    public static int _killCnt = 0;

    Vector3 m_origin;
    float m_movespeed;
    /// <summary>
    /// The values 0 and 1 mean vertical flight up or down, and 3 and 4 mean horizontal flight right
    /// or left. Update uses them to choose which edge to test.
    /// </summary>
    int m_typeMove;

    bool m_isMoveDisable = false;

    public GClientMiniGame() {
    }
    void Awake() {

    }

    void Start () {
    
    }

	/// <summary>
	/// Both names are reset to empty, so validation skips until SetAnim is called. The flying clip
	/// is picked by Idnr.
	/// </summary>
	void OnEnable () {
        m_anim = GetComponent<EasyMotion2D.SpriteAnimation>();
        m_render = GetComponent<EasyMotion2D.SpriteRenderer>();

        m_changeanim = m_currentanim = string.Empty;
        
        m_anim.Play( Idnr == 0 ? "MiniGame_M00move" : "MiniGame_M01move" );
    }

    public void Initialize() {
        m_isMoveDisable = false;
        m_life = 0.0f;
        // For example, _killCnt 12 gives 320 units per second, and a count of 30 or more hits the
        // 500 cap.
        m_movespeed = ( 200.0f + (_killCnt*10.0f) );
        if( m_movespeed > 500.0f ) {
            m_movespeed = 500.0f;
        }

        //시작지점 : 확률, 벽, 끝지점 : 확률, 벽, 2차
        Vector3 point1 = Vector3.zero;
        Vector3 point2 = Vector3.zero;

        // A vertical crossing happens half the time. The end x range is shifted toward the
        // opposite side: a start at (-300, -700) ends at x in -150..450, y 700.
        if( Random.Range( 0, 100 ) < 50 ) {
            point1.x = Random.Range( -450.0f, 450.0f );
            point1.y = Random.Range( 0, 100 ) < 50 ? -700.0f : 700.0f;

            point2.x = point1.x < 0.0f ? Random.Range( -150.0f, 450.0f ) : Random.Range( -450.0f, 150.0f );
            point2.y = point1.y * -1.0f;

            m_typeMove = point1.y < 0.0f ? 0 : 1;
        } else {
            // Horizontal crossing from the left or right wall. A start below centre ends with y in
            // -400..700, so the path tends toward the other half.
            point1.x = Random.Range( 0, 100 ) < 50 ? -450.0f : 450.0f;
            point1.y = Random.Range( -700.0f, 700.0f );

            point2.x = point1.x * -1.0f;
            point2.y = point1.y < 0.0f ? Random.Range( -400.0f, 700.0f ) : Random.Range( -700.0f, 400.0f );

            m_typeMove = point1.x < 0.0f ? 3 : 4;
        }

        transform.localPosition = point1;
        m_origin = point1;
        // Only the direction is kept and the end point is dropped. The object keeps flying until
        // Update sees it pass the far edge line.
        m_velocity = point2 - point1;
        m_velocity = m_velocity.normalized;
        m_velocity.z = 0.0f;

        Vector3 scale = transform.localScale;
        // Rightward motion gets x scale -1 and leftward motion gets 1, which mirrors the sprite to
        // face its path.
        scale.x = m_velocity.x < 0.0f ? 1.0f : -1.0f;
        transform.localScale = scale;
    }

    void Update() {
        if( GameDefine.Define._isPause || m_isMoveDisable == true ) {
            return;
        }

        //비행위치.
        Vector3 pos = transform.localPosition;
        pos += m_velocity * m_movespeed * Time.deltaTime;
        transform.localPosition = pos;

        //좌표.
        if( m_typeMove == 0 && pos.y > 700.0f ) {        //하 > 상
            m_life = -1.0f;
        } else if( m_typeMove == 1 && pos.y < -700.0f ) {    //상 > 하
            m_life = -1.0f;
        } else if( m_typeMove == 3 && pos.x > 450.0f ) {     //좌 > 우
            m_life = -1.0f;
        } else if( m_typeMove == 4 && pos.x < -450.0f ) {    //우 > 좌
            m_life = -1.0f;
        }

        // The object is parked far off-screen before it is deactivated. Initialize must run again
        // after it is re-enabled.
        if( m_life < 0.0f )
        {
            gameObject.transform.localPosition = new Vector3( 10000.0f, 10000.0f );
            gameObject.SetActive(false);
        }
    }
    void OnGUI() {      //<anim> : 렌더러의 sprite 변경. == anim 갱신.
        ProcessAnim();
    }

    /// <summary>
    /// Only the effect is immediate: the effect spawns 50 units above the target at double scale.
    /// Deactivation waits for the next Update that is not paused or disabled.
    /// </summary>
    public void SetDie() {
        GameObject Eobj = GameLobby.Instance.CreateEasy2DEffect("EffDie", transform.localPosition + new Vector3(0f, 50f));
        Eobj.transform.localScale = new Vector3(2f, 2f);
        
        m_life = -1.0f;    //파괴.
    }

    public void SetDisable(bool isDisable) {
        m_isMoveDisable = isDisable;
    }
}
