/*
 * Spawns an effect object from ResourceMgr and attaches a PlayEffect that hands it back either
 * after a set time or when the global ReleaseEffectEvent is broadcast. PlayGameEffect creates and
 * places the object. Init resets the timer and restarts the children. Update counts time, and
 * Release returns the object along with its type.
 */
using UnityEngine;
using System.Collections.Generic;
using Tools;


namespace Game
{
    public class PlayEffect : MonoBehaviour
    {
        //特效类型
        ObjType m_eType = ObjType.Invail;

        float m_fTotalTime = 0.0f;
        float m_fCurTime = 0.0f;

        //播放特效
        static public void PlayGameEffect(ObjType eType, Vector3 vPos, Vector3 vDir, GameObject FollowObj = null, float TotalTime = 0.0f)
        {
            if (eType == ObjType.Invail)
            {
                return;
            }
            
            GameObject obj = ResourceMgr.CreateEffect(eType);
            if (null == obj)
            {
                return;
            }

            // Parenting comes before the world position and facing are set, so the effect starts
            // at vPos and then moves with FollowObj.
            if (null != FollowObj)
            {
                obj.transform.parent = FollowObj.transform;
            }
            obj.transform.position = vPos;
            obj.transform.forward = vDir;
            
            // An object that already carries a PlayEffect keeps that component, and Init resets
            // its state.
            PlayEffect effect = NGUITools.AddMissingComponent< PlayEffect>(obj);
            effect.Init(TotalTime, eType);
        }

        //初始化一个特效信息
        public void Init(float TotalTime, ObjType eType)
        {
            m_fTotalTime = TotalTime;
            m_fCurTime = 0.0f;
            m_eType = eType;
            //由于我们是从对象池重用回来的，所以里面的所有的子对象都还是可见的，且h粒子也是跑着的，所以必须显示的把他们都关闭再开启一次
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        // Update is called once per frame
        void Update()
        {
            // A TotalTime of 0 or less never expires here and is released only by the event. For
            // example, with TotalTime 1 and 0.3 s frames, time reaches 1.2 on the fourth frame and
            // the release happens on the fifth.
            if (m_fTotalTime > 0.0f)
            {
                if (m_fCurTime < m_fTotalTime)
                {
                    m_fCurTime += Time.deltaTime;
                    return;
                }
                else
                {
                    m_fCurTime = 0;
                    Release();
                }


            }
        }

        void OnDestroy()
        {
            EventManager.Remove("ReleaseEffectEvent", OnReleaseObj);
        }

        void Start()
        {
            // Start runs once per component, so a reused object stays subscribed exactly once, and
            // OnDestroy removes the same instance method.
            EventManager.Add("ReleaseEffectEvent", OnReleaseObj);
        }
        void OnReleaseObj()
        {
            m_fCurTime = m_fTotalTime;
            Release();
        }

        void Release()
        {
            // Only an active object is handed back, so a call while it is inactive does nothing.
            if (this.gameObject.activeSelf)
            {
                ResourceMgr.DestroyObj(m_eType, this.gameObject);
            }
            
        }
    }
}
