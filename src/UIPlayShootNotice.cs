/*
 * Shows a pop-in notice through one scene-wide instance: Play grows the attached TweenScale from
 * zero over the play time and holds it, and Update reverses the tween once the play time plus the
 * keep time has passed.
 */
using UnityEngine;

public class UIPlayShootNotice : MonoBehaviour
{
    private static UIPlayShootNotice g_Instance = null;
		 
	Vector3 vInit = Vector3.zero;
    TweenScale m_Tween;
    float m_fKeepTime = 0.5f;
    float m_fPlayTime = 0.3f;

    float m_fCurTime;
    bool m_bPlaying;
    public static UIPlayShootNotice GetInstance()
    {
        return g_Instance;
    }

    void Awake()
    {
        g_Instance = this;
        m_Tween = GetComponent<TweenScale>();
        
    }


    /// <summary>
    /// Does nothing until some instance has run Awake, so calls made before the notice object loads
    /// are dropped.
    /// </summary>
    public static void Play(float fPlayTime, float fKeepTime)
    {
        if (g_Instance != null)
        {
            g_Instance.PlayTween(fPlayTime, fKeepTime);
        }
     
    }


    public void PlayTween(float fPlayTime, float fKeepTime)
    {
        m_Tween.ResetToBeginning();
        transform.localScale = vInit;
        m_Tween.duration = fPlayTime;
        m_fPlayTime = fPlayTime;
        m_fKeepTime = fKeepTime;
        m_Tween.PlayForward();
        m_bPlaying = true;
        m_fCurTime = 0;
    }


    void Update()
    {
        
        if (m_bPlaying)
        {
            // Counts from the start of the forward tween, so Play(0.3, 0.5) reverses the scale
            // after about 0.8 seconds.
            if (m_fCurTime < m_fKeepTime + m_fPlayTime)
            {
                m_fCurTime += Time.deltaTime;
            }
            else
            {
                m_bPlaying = false;
                m_Tween.PlayReverse();
            }
        }
    }

}
