/*
 * Keeps one queue of instantiated prefabs per ObjType, so objects are reused instead of loaded and
 * instantiated again. Prefabs load from Resources at BasePath/<type name>. The Init methods
 * pre-fill one instance for each type between a Start and End marker, GetObject takes from the
 * queue or creates on demand, and RecycleGameObj returns an object. Non-UI objects rest inactive
 * under a "Cache" root that survives scene loads. Types at or after UIPrefabStart stay active
 * under BloodUIRoot and are only moved far off screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tools
{
    public class PrefabPool : MonoBehaviour
    {
        private GameObject m_Root;
        private GameObject m_UIRoot;

        private Dictionary<ObjType, Queue<GameObject>> CacheDict = new Dictionary<ObjType, Queue<GameObject>>();

        /// <summary>
        /// Off-screen parking spot for pooled UI objects, which are hidden by position rather than
        /// deactivated.
        /// </summary>
        private Vector3 vUIInitPos = new Vector3(99999, 99999, 0);

        public PrefabPool()
        {
        }

        /// <summary>
        /// A dequeued object keeps the parent it was parked under and is reactivated if inactive; a
        /// failed load returns null after logging.
        /// </summary>
        public GameObject GetObject(ObjType eType, string BasePath)
        {
            Queue<GameObject> aObjQueue = null;
            GameObject oObj = null;
            if (!CacheDict.TryGetValue(eType, out aObjQueue))
            {
                aObjQueue = CreateQueue(eType);
            }
            if (aObjQueue.Count > 0)
            {
                oObj = aObjQueue.Dequeue();
            }
            else
            {
                oObj = CreateNew(eType, BasePath);
            }

            if (oObj != null && oObj.activeSelf == false)
            {
                oObj.SetActive(true);
            }
            else if (oObj == null)
            {
                DebugLogger.ShowLog("obj null Type:" + eType, LogLevel.Error);
            }

            return oObj;
        }

        public void RecycleGameObj(ObjType eType, GameObject obj)
        {
            // Both roots are set up first, so even non-UI types need a UIRoot with a BloodUIRoot
            // child.
            InitRoot();
            InitUIRoot();
            Queue<GameObject> aObjQueue = null;
            if (!CacheDict.TryGetValue(eType, out aObjQueue))
            {
                aObjQueue = CreateQueue(eType);
            }

            // Keeps an object from being queued twice and handed to two callers; it is still
            // parked below. Contains is a linear scan.
            if (aObjQueue.Contains(obj))
            {
                DebugLogger.ShowLog("repeat destroy", LogLevel.Error);
            }
            else
            {
                aObjQueue.Enqueue(obj);
            }

            // Depends on ObjType order: every value from UIPrefabStart onward counts as UI. UI
            // objects are moved but neither reparented nor deactivated.
            if (eType >= ObjType.UIPrefabStart)
            {
                obj.transform.localPosition = vUIInitPos;
            }
            else
            {
                if (obj.activeSelf)
                {
                    obj.SetActive(false);
                }
                obj.transform.parent = m_Root.transform;
            }
        }

        public void InitWeapon(string BasePath)
        {
            InitRoot();
            // Start and End markers are excluded: with WeaponStart 10 and WeaponEnd 13, types 11
            // and 12 each get one new instance. Every call adds one more instance per type.
            for (int nIndex = (int)ObjType.WeaponStart + 1; nIndex < (int)ObjType.WeaponEnd; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aObjQueue = null;
                if (!CacheDict.TryGetValue(eType, out aObjQueue))
                {
                    aObjQueue = CreateQueue(eType);
                }
                GameObject oObj = CreateNew(eType, BasePath);
                oObj.transform.parent = m_Root.transform;
                oObj.SetActive(false);
                aObjQueue.Enqueue(oObj);
            }
        }

        public void InitMonster(string BasePath)
        {
            InitRoot();
            for (int nIndex = (int)ObjType.MonsterStart + 1; nIndex < (int)ObjType.MonsterEnd; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aObjQueue = null;
                if (!CacheDict.TryGetValue(eType, out aObjQueue))
                {
                    aObjQueue = CreateQueue(eType);
                }
                GameObject oObj = CreateNew(eType, BasePath);
                oObj.transform.parent = m_Root.transform;
                oObj.SetActive(false);
                aObjQueue.Enqueue(oObj);
            }
        }

        public void InitEffect(string BasePath)
        {
            InitRoot();

            for (int nIndex = (int)ObjType.EffectStart + 1; nIndex < (int)ObjType.EffectEnd; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aObjQueue = null;
                if (!CacheDict.TryGetValue(eType, out aObjQueue))
                {
                    aObjQueue = CreateQueue(eType);
                }
                GameObject oObj = CreateNew(eType, BasePath);
                oObj.SetActive(false);
                oObj.transform.parent = m_Root.transform;
                aObjQueue.Enqueue(oObj);
            }
        }

        public void InitMoveBoard(string BasePath)
        {
            InitRoot();
            for (int nIndex = (int)ObjType.MoveBoardStart + 1; nIndex < (int)ObjType.MoveBoardEnd; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aObjQueue = null;
                if (!CacheDict.TryGetValue(eType, out aObjQueue))
                {
                    aObjQueue = CreateQueue(eType);
                }
                GameObject oObj = CreateNew(eType, BasePath);
                oObj.SetActive(false);
                oObj.transform.parent = m_Root.transform;
                aObjQueue.Enqueue(oObj);
            }
        }

        public void InitUIPrefab(string BasePath)
        {
            // UI instances stay active and are parked at vUIInitPos, matching RecycleGameObj.
            InitUIRoot();
            for (int nIndex = (int)ObjType.UIPrefabStart + 1; nIndex < (int)ObjType.UIPrefabEnd; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aObjQueue = null;
                if (!CacheDict.TryGetValue(eType, out aObjQueue))
                {
                    aObjQueue = CreateQueue(eType);
                }
                GameObject oObj = CreateNew(eType, BasePath);
                oObj.transform.parent = m_UIRoot.transform;
                oObj.transform.localPosition = vUIInitPos;
                aObjQueue.Enqueue(oObj);
            }
        }

        /// <summary>
        /// Replaces any existing queue; callers use it only after TryGetValue fails.
        /// </summary>
        private Queue<GameObject> CreateQueue(ObjType eType)
        {
            Queue<GameObject> aObjQueue = new Queue<GameObject>();
            CacheDict[eType] = aObjQueue;
            return aObjQueue;
        }

        private GameObject CreateNew(ObjType eType, string BasePath)
        {
            // BasePath "Prefabs/Weapon" and a type named Sword load
            // Resources/Prefabs/Weapon/Sword; a missing prefab is logged and null is returned.
            string szPath = BasePath + "/" + eType.ToString();

            GameObject oObj = Resources.Load<GameObject>(szPath);
            if (oObj != null)
            {
                oObj = Object.Instantiate(oObj);
            }
            else
            {
                DebugLogger.ShowLog("Monster is null:" + eType.ToString(), LogLevel.Error);
            }
            return oObj;
        }

        private void InitRoot()
        {
            // Unity's == treats a destroyed root as null, so a new root is made in that case.
            if (m_Root == null)
            {
                m_Root = new GameObject();
                m_Root.name = "Cache";
                //Don't remove GameObject cache when scene load
                GameObject.DontDestroyOnLoad(m_Root);
            }
        }

        private void InitUIRoot()
        {
            if (m_UIRoot == null)
            {
                // Uses the first registered UIRoot and its direct child named BloodUIRoot; both
                // must exist.
                m_UIRoot = UIRoot.list[0].transform.Find("BloodUIRoot").gameObject;
            }
        }
    }
}
