/*
 * Keeps a pool of clones of a template object under this transform and hands them out by
 * activating them. A clone counts as free whenever it is inactive, so callers return one by
 * deactivating it. The pool is built in Start and grows by half the reserve size when every clone
 * is in use. ChangeContentObject swaps in a new template loaded from Resources and rebuilds the
 * pool. It keeps the old clones in a separate list until all of them are inactive, then destroys
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoryPoolPrefabs : MonoBehaviour {

    [SerializeField]
    GameObject m_content;

    [SerializeField]
    int m_reservesize = 10;

    private List<GameObject> m_arrPrefabs = new List<GameObject>();
    private List<GameObject> m_arrPrev = new List<GameObject>();

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        
    }

    // Use this for initialization
    void Start ()
    {
        Initialize();
	}
	
    void Initialize()
    {
        // Instantiate copies the template's active state, so deactivating the template first makes
        // every clone start out free.
        m_content.SetActive(false);

        // object create
        for (int i = 0; i < m_reservesize; ++i)
        {
            GameObject go = Instantiate(m_content);
            // Setting parent this way keeps the world position, so the template's local position
            // and scale are copied explicitly afterwards.
            go.transform.parent = this.transform;
            go.transform.localPosition = m_content.transform.localPosition;
            go.transform.localScale = m_content.transform.localScale;
            m_arrPrefabs.Add(go);
        }
    }

    public GameObject GetObject()
    {
        GameObject findObject = null;
        for (int i = 0; i<m_arrPrefabs.Count; ++i)
        {
            if (m_arrPrefabs[i].activeSelf == false)
            {
                findObject = m_arrPrefabs[i];
                break;
            }
        }

        // capacity is full, so create half of the reserve size
        if( findObject == null )
        {
            // With a reserve of 10 this adds 5 clones and returns the first. A reserve of 0 or 1
            // adds none, and GetObject returns null.
            for (int i = 0; i < m_reservesize/2; ++i )
            {
                GameObject go = Instantiate(m_content);
                go.transform.parent = this.transform;
                go.transform.localPosition = m_content.transform.localPosition;
                go.transform.localScale = m_content.transform.localScale;
                m_arrPrefabs.Add(go);

                if(findObject == null)
                    findObject = go;
            }
        }

        if(findObject != null )
        {
            findObject.transform.localPosition = m_content.transform.localPosition;
            findObject.transform.localScale = m_content.transform.localScale;
            findObject.SetActive(true);
        }
        return findObject;
    }

    public void ChangeContentObject(string strName)
    {
        // The new template is a scene instance rather than the loaded asset; Initialize
        // deactivates it before cloning.
        m_content = Instantiate(Resources.Load(strName)) as GameObject;

        for(int i = 0; i < m_arrPrefabs.Count; ++i)
        {
            m_arrPrev.Add(m_arrPrefabs[i]);
        }
        m_arrPrefabs.Clear();
        Initialize();

        // Polls once a second, starting after one second, until the old clones can be destroyed.
        InvokeRepeating("CheckPrevObjects", 1.0f, 1.0f);
    }

    void CheckPrevObjects()
    {
        if(m_arrPrev.Count > 0)
        {
            bool isLock = false;
            for(int i = 0; i < m_arrPrev.Count; ++i)
            {
                if(m_arrPrev[i].activeSelf == true)
                {
                    isLock = true;
                    break;
                }
            }

            if( m_arrPrev.Count <= 0 || isLock == false )
            {
                for(int i = 0; i < m_arrPrev.Count; ++i)
                {
                    Destroy(m_arrPrev[i]);
                }
                m_arrPrev.Clear();

                CancelInvoke("CheckPrevObjects");

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
    }
}
