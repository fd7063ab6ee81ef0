/*
 * Base component for game actors that keeps their combat stats (current and maximum HP, defence,
 * attack) and drives their sprite animation. Subclasses set m_anim and m_render, and they call
 * ProcessAnim every GUI pass. SetAnim only records a requested clip name. ProcessAnim then starts
 * that clip, and AnimationValidation keeps the component's playing or paused state in line with
 * m_isPlaying. SetAnimDirectly skips the request step and restarts the clip at once.
 */
using UnityEngine;
using BigInteger = GameDefine.BigInteger;

public class GClient : MonoBehaviour {
    public enum eType {
        Enemy, Sword
    }

    /// <summary>
    /// The subclasses use this number to build their clip names, so it must be set, through SetIdnr
    /// or the inspector, before they enable.
    /// </summary>
    [SerializeField]
    private int m_idnr;
    /// <summary>
    /// This is the requested clip name, and m_currentanim is the one already applied. The two
    /// differ only from a SetAnim call until the next ProcessAnim.
    /// </summary>
    protected string m_changeanim;
    protected string m_currentanim;
    /// <summary>
    /// This is the wanted state, which AnimationValidation enforces on the animation component on
    /// every pass.
    /// </summary>
    protected bool m_isPlaying;
    /// <summary>
    /// Subclasses treat a negative value as dead and deactivate the object in their Update.
    /// </summary>
    protected float m_life;
    protected Vector3 m_velocity = Vector3.zero;
    protected BigInteger m_chp = new BigInteger();
    protected BigInteger m_mhp = new BigInteger();
    protected AntiHackLong m_def = new AntiHackLong(0);
    protected AntiHackLong m_defMax = new AntiHackLong(0);
    protected BigInteger m_att = new BigInteger();
    protected EasyMotion2D.SpriteAnimation m_anim;
    protected EasyMotion2D.SpriteRenderer m_render;
    protected int m_idx;
    protected eType m_type;

    public bool isPlaying {
        set {
            m_isPlaying = value;
        }
        get {
            return m_isPlaying;
        }
    }
    public BigInteger healthPoint {
        set {
            m_chp = value;
        }
        get {
            return m_chp;
        }
    }
    public BigInteger maxHealthPoint {
        set {
            m_mhp = value;
        }
        get {
            return m_mhp;
        }
    }
    public long defPoint {
        set {
            m_def.Long = value;
        }
        get {
            return m_def.Long;
        }
    }
    public long defPointMax {
        set {
            m_defMax.Long = value;
        }
        get {
            return m_defMax.Long;
        }
    }
    public BigInteger attPoint {
        set {
            m_att = value;
        }
        get {
            return m_att;
        }
    }
    public eType GetCltType {
        get {
            return m_type;
        }
    }
    public EasyMotion2D.SpriteRenderer GetRenderer {
        get {
            return m_render;
        }
    }

    public int Idnr {
        get {
            return m_idnr;
        }
    }
    public int IdxNo {
        get {
            return m_idx;
        }
    }

    void Awake() {
        
    }
    void Start() {

    }

    public void SetIdnr( int idx ) {
        m_idnr = idx;
    }

    /// <summary>
    /// Does nothing if there is no animation component or no current clip name, and in that case
    /// m_isPlaying keeps its value.
    /// </summary>
    public void SetAnimPause(bool isPause) {    //<Anima> :pause anim function.
        if( m_anim != null && m_currentanim != null && m_currentanim.Length > 0 ) {
            if( isPause ) {
                m_anim.Pause( m_currentanim );
                m_isPlaying = false;
            } else {
                m_anim.Resume( m_currentanim );
                m_isPlaying = true;
            }
        }
    }

    protected void AnimationValidation() {
        // Names shorter than two characters are skipped. This covers the empty string that
        // subclasses set on enable, so nothing is forced before the first real clip is applied.
        if( m_currentanim == null || m_currentanim.Length < 2 ) {
            return;
        }

        if( !m_isPlaying ) {
            if( m_anim.IsPlaying( m_currentanim ) ) {
                m_anim.Pause( m_currentanim );
            }
        } else if( !m_anim.IsPlaying( m_currentanim ) ) {
            m_anim.Play( m_currentanim );
        }
    }

    /// <summary>
    /// Both names are set to the same value, so the next ProcessAnim sees no change and does not
    /// restart the clip.
    /// </summary>
    public void SetAnimDirectly(string strName) {     //<anim> : w/o current excuting anim
        m_changeanim = m_currentanim = strName;
        m_anim.Stop();
        m_anim.Play( m_changeanim );
    }
    
    /// <summary>
    /// If the name is unforced and equals the current clip, any pending different request is left
    /// in place.
    /// </summary>
    public void SetAnim(string strName, bool isForce = false) { //<anim> : set anim, possible to force change only true.
        if( isForce ) {
            // Clearing the current name makes an identical request count as a change. For example,
            // with current "M01_idle", SetAnim("M01_idle", true) makes the next ProcessAnim stop
            // the clip and replay it from the start.
            m_currentanim = string.Empty;
        }
        if( strName != m_currentanim ) {
            m_changeanim = strName;
        }
    }
    /// <summary>
    /// Substring match on both names. It is true only after ProcessAnim has applied the request;
    /// for example, "M02_move" matches "_move".
    /// </summary>
    public bool isAnim(string strAnim) {
        return m_currentanim.Contains( strAnim ) && m_changeanim.Contains( strAnim );
    }
    protected void ProcessAnim() {
        if( m_anim != null ) {
            bool isChanged = false;
            // The stop and replay happen only on a real change, so calling this every frame does
            // not restart a clip that is already running.
            if( m_changeanim != m_currentanim ) {
                m_currentanim = m_changeanim;
                isChanged = true;
            }
            if( isChanged ) {
                m_anim.Stop();
                m_anim.Play( m_changeanim );
                m_isPlaying = true;
            }
            AnimationValidation();  //visibility, animation pause doing.
        }
    }

    /// <summary>
    /// An actor counts as alive only while active and of the asked type. GEnemy adds an HP check on
    /// top of this.
    /// </summary>
    public virtual bool isAlive(eType type) {
        return gameObject.activeSelf && type == m_type;
    }

    public virtual Vector3 GetCenter() {
        return transform.localPosition;
    }

    public virtual void SetDepth( int depth ) {
        if( m_render != null ) {
            m_render.depth = depth;
        }
    }
}
