/*
 * Enemy actor. Initialize reads its stats from a static table by idnr, creates a pooled health
 * gauge, and starts it 1000 units above its landing spot. Update does nothing until that gauge
 * exists. It then runs a cycle of Appear, then Idle and Move in turn, and keeps the gauge beside
 * the enemy. SetDamage lowers HP, updates the gauge and marks death. The next Update then plays a
 * death effect and deactivates both the enemy and its gauge.
 */
using UnityEngine;
using BigInteger = GameDefine.BigInteger;

public class GEnemy : GClient {
    public enum eState {
        Appear,
        Idle,
        Move,
    }

    /// <summary>
    /// This is the vertical offset, in world units, of the gauge above the enemy's position.
    /// </summary>
    [SerializeField]
    private float m_infoHeight;
    private EasyMotion2D.SpriteRenderer m_obShadow;
    private UIEnemyInfo m_obGauge;
    private eState m_state;
    private float m_timerIdle;
    private float m_timerMove;
    private Vector3 m_gpos = Vector3.zero; //GUI Figure Position.
    private float m_timerAppear;
    private int m_Lv;
    
    /// <summary>
    /// m_tpos is the landing spot and m_lpos is the start point 1000 units higher. The Appear state
    /// interpolates between them.
    /// </summary>
    Vector3 m_tpos;
    Vector3 m_lpos;
    /// <summary>
    /// A rate multiplier that grows while the enemy falls, so the drop speeds up.
    /// </summary>
    float m_accAppear;

    int m_isBoss;
    BoxCollider m_collider;


    void Awake() {
        // The shadow is created once, as a child parked off-screen. Its size is set per enemy in
        // Initialize.
        m_obShadow = GamePlay.Instance.CreateGameObject("Prefabs/Gen/Shadow", transform, new Vector3(10000.0f, 10000.0f), Vector3.one).GetComponent<EasyMotion2D.SpriteRenderer>();
        m_collider = gameObject.GetComponent<BoxCollider>();
    }
    void Start() {

    }
    void OnDestroy() {

    }
    void OnEnable() {
        m_anim = GetComponent<EasyMotion2D.SpriteAnimation>();
        m_render = GetComponent<EasyMotion2D.SpriteRenderer>();
        // Awake runs before OnEnable, so the shadow exists here. It is drawn one depth step from
        // the body.
        m_obShadow.depth = m_render.depth+1;

        m_changeanim = m_currentanim = string.Empty;
        m_anim.Play(GetAnimActionName("_idle") );
    }

    public bool IntersectOnRay( Ray ray ) {
        RaycastHit hit;
        // Only this enemy's collider is tested, with no distance limit. The hit details are
        // discarded.
        return m_collider.Raycast( ray, out hit, float.PositiveInfinity );
    }

    public int GetLv() {
        return m_Lv;
    }
    public string GetAnimActionName(string actionName) {
        // Idnr 7 with "_idle" gives "M07_idle". The 00 pattern only pads, so Idnr 105 gives
        // "M105_idle".
        return string.Format("M{0:00}{1}", Idnr, actionName);
    }
    public void Initialize( int idx, int idnr, Vector3 pos, int defP ) {
        StaticData.iEnemyInfo info = StaticData.EnemyInfoTable.Instance.GetInfo[ idnr ];
        m_type = eType.Enemy;
        m_idx = idx;
        m_accAppear = 2f;
        // Ids of 100 and above count as bosses, which get a triple-size shadow and the larger
        // death effect.
        m_isBoss = idnr >= 100 ? 1 : 0;

        if( m_render != null ) {
            m_render.color = Color.white;
        }
        float sSize = 1.0f;
        if( m_isBoss > 0 ) {
            sSize = 3.0f;
        }
        m_obShadow.transform.localScale = new Vector3( sSize, sSize, 1.0f );

        //손내밀기.
        m_timerAppear = 0.0f;
        m_tpos = pos;
        m_lpos = pos + new Vector3(0f, 1000f);
        transform.localPosition = m_lpos;
        m_state = eState.Appear;

        m_Lv = (GamePlay.Instance.stageNo+1);
        // The quality is scaled by 100 and truncated to a whole number before the integer maths,
        // so it keeps two decimals. For example, HPPoint 500 with quality 1.25 gives 500*125/100 =
        // 625.
        healthPoint = maxHealthPoint = ((info.HPPoint * (BigInteger)(long)(info.HPQuality * 100d)) / (BigInteger)100);
        // The product is truncated, so defP 40 with quality 1.5 gives 60.
        defPoint = (int)(defP * info.DEFQuality);

        m_obGauge = GamePlay.Instance.CreateObjectOfPool("EnemyInfo", GamePlay.Instance.obOthers).GetComponent<UIEnemyInfo>();
        m_obGauge.Initialize( m_render.depth );
        m_obGauge.SetDefPoint( defPoint );
        m_obGauge.SetValue( 1.0f );

        // This first idle countdown only starts ticking once the drop has landed.
        m_timerIdle = Random.Range( 3.0f, 4.5f );

        Vector2 scale = m_render.localScale;
        // Only rolls 51 to 99 flip the sprite, which is 49 outcomes out of 100.
        scale.x = Random.Range( 0, 100 ) > 50 ? -1.0f : 1.0f;
        m_render.localScale = scale;

        m_life = 1.0f;
    }

    /// <summary>
    /// The enemy whose IdxNo matches turns red and every other enemy turns back to white. The blue
    /// channel tells them apart, because white has blue 1 and red has blue 0.
    /// </summary>
    public void SetColor( int idxno ) {
        if( idxno != IdxNo ) {
            if( m_render.color.b < 1.0f ) {
                m_render.color = Color.white;   //기본 색상
            }
            return;
        }

        if (m_render.color.b >= 1f) {
            m_render.color = Color.red;
        }
    }

    void Update()
    {
        if(GameDefine.Define._isPause || m_obGauge == null){
            return;
        }

        float t = Time.deltaTime;
        if( m_life < 0.0f ) {    //die, disable.
            string deffect = m_isBoss > 0 ? "EffDieBig" : "EffDie";
            GamePlay.Instance.CreateEasy2DEffect(deffect, transform.localPosition + new Vector3(0, 30));
            gameObject.transform.localPosition = new Vector3( 10000.0f, 10000.0f, 0.0f );
            gameObject.SetActive(false);
            m_obGauge.gameObject.SetActive(false);
        }

        switch( m_state ) {
        case eState.Appear:
            // From an initial rate of 2, progress is 2s + s² after s seconds. It reaches 1 at s =
            // √2 - 1, about 0.41 seconds.
            m_accAppear += t*2.0f;
            m_timerAppear += t*m_accAppear;
            if( m_timerAppear >= 1.0f ) {
                m_timerAppear = 1.0f;
                m_state = eState.Idle;

                // Once it lands, a dust effect is placed in UI space 20 units below the enemy.
                Vector3 cPos = GamePlay.Instance.ConvertEasy2DPositionToUIPosition(transform.position - new Vector3(0f, 20f));
                GameObject obj = GamePlay.Instance.Create2DSpriteEffect("EffDust", GamePlay.Instance.panelPlay.transform, cPos);
                obj.transform.localScale = new Vector3( 0.35f, 0.35f, 1.0f );
            }

            transform.localPosition = Vector3.Lerp( m_lpos, m_tpos, m_timerAppear );
            break;
        case eState.Idle:
            m_timerIdle -= t;
            if( m_timerIdle <= 0.0f ) {
                m_timerIdle = Random.Range( 3.0f, 4.5f );
                // The next idle length is rolled here, so it is ready when Move ends.
                m_timerMove = Random.Range( 1.5f, 2.0f );
                m_state = eState.Move;

                SetAnim( GetAnimActionName( "_move" ) );

                m_velocity.x = Random.Range( -1.0f, 1.0f );
                m_velocity.y = Random.Range( -1.0f, 1.0f );
                m_velocity.Normalize();
                m_velocity.z = 0.0f;
            }
            break;
        case eState.Move: {
                // Wandering is kept inside x 120..540 and y 150..400 in local coordinates. When a
                // limit is passed, the position is clamped and that velocity component is turned
                // to point back inside.
                float line_left = 120.0f;
                float line_right = 540.0f;
                float line_down = 150.0f;
                float line_up = 400.0f;

                Vector3 pos = transform.localPosition;
                // The enemy moves at 40 units per second along a unit direction.
                pos += m_velocity * t * 40.0f;

                if( pos.x < line_left ) {
                    pos.x = line_left;
                    m_velocity.x = Mathf.Abs( m_velocity.x );
                } else if( pos.x > line_right ) {
                    pos.x = line_right;
                    m_velocity.x = -Mathf.Abs( m_velocity.x );
                }
                if( pos.y < line_down ) {
                    pos.y = line_down;
                    m_velocity.y = Mathf.Abs( m_velocity.y );
                } else if( pos.y > line_up ) {
                    pos.y = line_up;
                    m_velocity.y = -Mathf.Abs( m_velocity.y );
                }
                transform.localPosition = pos;

                Vector2 scale = m_render.localScale;
                // The sprite is mirrored to face the direction of motion, with rightward motion
                // giving -1.
                scale.x = m_velocity.x > 0.0f ? -1.0f : 1.0f;
                m_render.localScale = scale;

                m_timerMove -= t;
                if( m_timerMove <= 0.0f ) {
                    m_state = eState.Idle;

                    SetAnim( GetAnimActionName( "_idle" ) );
                }
            }
            break;
        }//switch

        // The gauge follows in world space, 32 units to the left.
        m_gpos.x = transform.position.x - 32;
        m_gpos.y = transform.position.y + m_infoHeight;
        m_obGauge.transform.position = m_gpos;
    }

    /// <summary>
    /// Returns false without any change when the enemy is already dead or marked to die. Any hit
    /// takes at least 1 HP.
    /// </summary>
    public bool SetDamage(BigInteger dmg) {
        if( healthPoint <= 0 || m_life < 0.0f ) {
            return false;
        }

        if( dmg < 1 ) {
            dmg = 1;
        }

        healthPoint -= dmg;

        // HP is clamped to 0 and the death mark is set. GamePlay gets this enemy's IdxNo, and
        // deactivation happens in the next unpaused Update.
        if( healthPoint <= 0 ) {
            healthPoint = 0;
            m_life = -1.0f;   //die

            GamePlay.Instance.ExceptDeadTarget(IdxNo);
        }
        
        if(m_obGauge.gameObject.activeSelf){
            // The fill is counted in whole percent. For example, 300 of 625 HP gives 30000/625 =
            // 48, which shows as 0.48.
            long pts = BigInteger.ToInt64(healthPoint * 100 / maxHealthPoint);
            m_obGauge.SetValue((float)pts * 0.01f);
        }
        return true;
    }

    void OnGUI() {      //<anim> : 렌더러의 sprite 변경. == anim 갱신.
        ProcessAnim();
    }

    public override Vector3 GetCenter() {
        Vector3 vec = transform.localPosition;
        vec.y += 35f;
        return vec;
    }

    /// <summary>
    /// Needs m_obGauge from Initialize. The gauge and shadow follow the new depth of the body.
    /// </summary>
    public override void SetDepth(int depth) {
        base.SetDepth( depth );

        m_obGauge.SetDepth( depth );
        m_obShadow.depth = m_render.depth+1;
    }

    public override bool isAlive(eType type) {
        return gameObject.activeSelf && type == m_type && healthPoint > 0;
    }
}
