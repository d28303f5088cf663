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

        private Vector3 vUIInitPos = new Vector3(99999, 99999, 0);

        public PrefabPool()
        {
        }

        public GameObject GetObject(ObjType eType, string BasePath)
        {
            Queue<GameObject> aMonsterQueue = null;
            GameObject oMonster = null;
            if (!CacheDict.TryGetValue(eType, out aMonsterQueue))
            {
                aMonsterQueue = CreateQueue(eType);
            }
            if (aMonsterQueue.Count > 0)
            {
                oMonster = aMonsterQueue.Dequeue();
            }
            else
            {
                oMonster = CreateNew(eType, BasePath);
            }

            if (oMonster != null && oMonster.activeSelf == false)
            {
                oMonster.SetActive(true);
            }
            else if (oMonster == null)
            {
                DebugLogger.ShowLog("obj null Type:" + eType, LogLevel.Error);
            }

            return oMonster;
        }

        public void RecycleGameObj(ObjType eType, GameObject obj)
        {
            InitRoot();
            InitUIRoot();
            Queue<GameObject> aMonsterQueue = null;
            if (!CacheDict.TryGetValue(eType, out aMonsterQueue))
            {
                aMonsterQueue = CreateQueue(eType);
            }

            if (aMonsterQueue.Contains(obj))
            {
                DebugLogger.ShowLog("repeat destroy", LogLevel.Error);
            }
            else
            {
                aMonsterQueue.Enqueue(obj);
            }

            if ((int)eType >= 20000)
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
            for (int nIndex = 1; nIndex < 12; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aMonsterQueue = null;
                if (!CacheDict.TryGetValue(eType, out aMonsterQueue))
                {
                    aMonsterQueue = CreateQueue(eType);
                }
                GameObject oMonster = CreateNew(eType, BasePath);
                oMonster.transform.parent = m_Root.transform;
                oMonster.SetActive(false);
                aMonsterQueue.Enqueue(oMonster);
            }
        }

        public void InitMonster(string BasePath)
        {
            InitRoot();
            for (int nIndex = 1001; nIndex < 1006; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aMonsterQueue = null;
                if (!CacheDict.TryGetValue(eType, out aMonsterQueue))
                {
                    aMonsterQueue = CreateQueue(eType);
                }
                GameObject oMonster = CreateNew(eType, BasePath);
                oMonster.transform.parent = m_Root.transform;
                oMonster.SetActive(false);
                aMonsterQueue.Enqueue(oMonster);
            }
        }

        public void InitEffect(string BasePath)
        {
            InitRoot();

            for (int nIndex = 5001; nIndex < 5028; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aMonsterQueue = null;
                if (!CacheDict.TryGetValue(eType, out aMonsterQueue))
                {
                    aMonsterQueue = CreateQueue(eType);
                }
                GameObject oMonster = CreateNew(eType, BasePath);
                oMonster.SetActive(false);
                oMonster.transform.parent = m_Root.transform;
                aMonsterQueue.Enqueue(oMonster);
            }
        }

        public void InitMoveBoard(string BasePath)
        {
            InitRoot();
            for (int nIndex = 4001; nIndex < 4006; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aMonsterQueue = null;
                if (!CacheDict.TryGetValue(eType, out aMonsterQueue))
                {
                    aMonsterQueue = CreateQueue(eType);
                }
                GameObject oMonster = CreateNew(eType, BasePath);
                oMonster.SetActive(false);
                oMonster.transform.parent = m_Root.transform;
                aMonsterQueue.Enqueue(oMonster);
            }
        }

        public void InitUIPrefab(string BasePath)
        {
            InitUIRoot();
            for (int nIndex = 20001; nIndex < 20003; nIndex++)
            {
                ObjType eType = (ObjType)nIndex;
                Queue<GameObject> aMonsterQueue = null;
                if (!CacheDict.TryGetValue(eType, out aMonsterQueue))
                {
                    aMonsterQueue = CreateQueue(eType);
                }
                GameObject oMonster = CreateNew(eType, BasePath);
                oMonster.transform.parent = m_UIRoot.transform;
                oMonster.transform.localPosition = vUIInitPos;
                aMonsterQueue.Enqueue(oMonster);
            }
        }

        private Queue<GameObject> CreateQueue(ObjType eType)
        {
            Queue<GameObject> aMonsterQueue = new Queue<GameObject>();
            CacheDict[eType] = aMonsterQueue;
            return aMonsterQueue;
        }

        private GameObject CreateNew(ObjType eType, string BasePath)
        {
            string szPath = BasePath + "/" + eType.ToString();

            GameObject oMonster = Resources.Load<GameObject>(szPath);
            if (oMonster != null)
            {
                oMonster = Object.Instantiate(oMonster);
            }
            else
            {
                DebugLogger.ShowLog("Monster is null:" + eType.ToString(), LogLevel.Error);
            }
            return oMonster;
        }

        private void InitRoot()
        {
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
                m_UIRoot = UIRoot.list[0].transform.Find("BloodUIRoot").gameObject;
            }
        }
    }
}
