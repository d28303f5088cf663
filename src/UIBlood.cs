/*
 * Shows floating damage numbers and world-following labels under a shared "BloodUIRoot" child of
 * the first UIRoot. ShowDamage places a label at a world point and plays its tween, and the object
 * goes back to the resource manager when the tween finishes. FollowObj instead tracks a transform
 * every frame with the tween disabled. Both return early while the root can't be found.
 */
using UnityEngine;

public class UIBlood : MonoBehaviour
{
    const string cfg_BloodPath = "BloodUIRoot";

    UILabel m_BloodLabel;
    TweenPosition m_Tween;

    static Transform g_Root = null;

    Transform m_FollowTrans;

    SelfAdaption m_Adaption;

    public static void ShowDamage(decimal damage, Vector3 vWorldPos)
    {
        CreateRoot();
        if (g_Root == null)
        {
            return;
        }
        UIBlood blood = Game.ResourceMgr.CreateUIBlood(ObjType.Blood);
        blood.gameObject.SetActive(true);
        blood.transform.parent = g_Root;

        blood.Adjust();

        blood.StartMove(vWorldPos, damage);
    }

    public static void FollowObj(Transform trans)
    {
        CreateRoot();
        if (g_Root == null)
        {
            return;
        }
        UIBlood blood = Game.ResourceMgr.CreateUIBlood(ObjType.Blood);
        blood.gameObject.SetActive(true);
        blood.transform.parent = g_Root;

        blood.Adjust();

        blood.Show(trans);
    }

    void Awake()
    {
        m_BloodLabel = transform.Find("Label").GetComponent<UILabel>();
        m_Tween = m_BloodLabel.GetComponent<TweenPosition>();
        m_Tween.AddOnFinished(new EventDelegate(OnFinish));
        m_Adaption = GetComponent<SelfAdaption>();
    }

    void Update()
    {
        if(m_FollowTrans != null)
        {
            // Position is recomputed each frame only in follow mode; damage popups keep their
            // spawn position while the tween moves the inner label.
            transform.localPosition = CalcCurPos(m_FollowTrans.position);
        }
    }

    public void StartMove(Vector3 vWorldPos, decimal damage)
    {
        transform.localPosition = CalcCurPos(vWorldPos);
        m_BloodLabel.text = "-" + Game.GameTool.FormatCoin(damage, 2);
        // Resetting before PlayForward makes a reused object start from the tween's beginning,
        // with the label at zero.
        ResetPos();
        m_Tween.PlayForward();
    }

    public void Show(Transform trans)
    {
        ResetPos();
        m_FollowTrans = trans;
        // With the tween disabled, the finish callback is never reached, so a followed label is
        // not returned by OnFinish.
        m_Tween.enabled = false;
    }

    public void Adjust()
    {
        m_Adaption.Adjust();
    }

    void ResetPos()
    {
        m_BloodLabel.transform.localPosition = Vector3.zero;
        m_Tween.ResetToBeginning();
    }

    void OnFinish()
    {
        Game.ResourceMgr.DestroyObj(ObjType.Blood, gameObject);
    }

    Vector3 CalcCurPos(Vector3 vWorldPos)
    {
        return Game.GameLogicSystem.GetInstance().WorldToUIPos(vWorldPos);
    }

    static void CreateRoot()
    {
        // Looks up the root only while none is cached and a MainUI instance exists; the found
        // transform is kept in the static field.
        if(g_Root == null && MainUI.GetInstance() != null)
        {
            g_Root = UIRoot.list[0].transform.Find(cfg_BloodPath);
        }
    }
}
