/*
 * Speech bubbles that show a line of text over a world object. Say finds the BloodUIRoot parent,
 * takes a TalkBoard from ResourceMgr and initialises it. Update then counts down the keep time,
 * hands the bubble back through Release, and keeps it placed over the followed transform.
 */
using UnityEngine;


public class UITalk : MonoBehaviour
{
	float fOffset = 0;
    float fKeepTime = 0f;
    float fCurTime = 0;

	UILabel	m_Label;
    Transform m_FollowTrans = null;
	Transform m_Trans;

    SelfAdaption m_Adaption;

    //*****************static start*****************//
    static Transform g_Root = null;

    static void CreateRoot()
    {
        // The lookup only happens once MainUI has an instance; until then g_Root stays null and
        // each Say retries it.
        if (g_Root == null && MainUI.GetInstance() != null)
        {
            g_Root = UIRoot.list[0].transform.Find("BloodUIRoot");
        }
    }

    public static UITalk Say(string word, Transform trans = null, float keepTime = 0f)
    {
        CreateRoot();
        UITalk talk = Game.ResourceMgr.CreateUITalk(ObjType.TalkBoard);

        talk.transform.parent = g_Root;
        talk.Init(word, trans, keepTime);
        return talk;
    }


    //*****************static end*****************//

    void Awake()
    {
        m_Label = transform.Find("Label").GetComponent<UILabel>();
        m_Trans = transform;
        m_Adaption = GetComponent<SelfAdaption>();

    }

    public void Adjust()
    {        
        m_Adaption.Adjust();
    }

    public void Init(string word, Transform trans = null, float keepTime = 0f)
    {
        m_Label.text = word;
        m_FollowTrans = trans;
        fKeepTime = keepTime;
        fCurTime = 0;

        Adjust();
    }

    /// <summary>
    /// Only acts while fKeepTime is positive, and it zeroes fKeepTime, so a repeated call does
    /// nothing; a bubble made with keepTime 0 is not handed back here.
    /// </summary>
    public void Release()
    {
        if (fKeepTime > 0f)
        {
            m_FollowTrans = null;
            fKeepTime = 0;

            Game.ResourceMgr.DestroyObj(ObjType.TalkBoard, this.gameObject);
        }
    }

    void Update()
    {
        if (fKeepTime > 0f)
        {
            if (fCurTime < fKeepTime)
            {
                fCurTime += Time.deltaTime;
            }
            else
            {
                Release();
            }
        }

        CorrectPos();
    }


    void CorrectPos()
    {
        if (m_FollowTrans != null)
        {
            // Converts the followed world position to UI space each frame, then shifts the bubble
            // by fOffset along world x.
            m_Trans.localPosition = Game.GameLogicSystem.GetInstance().WorldToUIPos(m_FollowTrans.position);
            m_Trans.Translate(fOffset, 0f, 0f, Space.World);

        }
    }
}
