/*
 * Owns the game loop: a component created on demand on the GameInit object, holding the
 * competition rules, the current monster board, the player's weapons and scene references.
 * GameInit forwards Update to Simulate and FixedUpdate to SimulateFix. Simulate does nothing while
 * paused, but weapons still step on every fixed update. Scene loads drive setup: level 1 either
 * runs Init or removes the treasure, and any level above 1 builds the fight root, finds the board
 * and camera, unpauses and recolours the background. EndSimulate pauses, disables control and
 * releases weapons and treasure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    public class GameLogicSystem : MonoBehaviour
    {
        private static GameLogicSystem g_Instance = null;
        /// <summary>
        /// Created on first use, so GameInit.g_Init must already be set by GameInit.Awake.
        /// Otherwise this call throws.
        /// </summary>
        public static GameLogicSystem GetInstance()
        {
            if (GameLogicSystem.g_Instance == null)
            {
                g_Instance = GameInit.g_Init.gameObject.AddComponent<GameLogicSystem>();
            }
            return GameLogicSystem.g_Instance;
        }

        /// <summary>
        /// Created together with the system, but InitRule must still run before use.
        /// </summary>
        private Competition m_Rules = new Competition();
        public Competition Rules
        {
            get
            {
                return m_Rules;
            }
        }

        private const string cfg_SceneCameraName = "MainCamera";
        private const string cfg_SceneBoardTransName = "Board";
        private const string cfg_SceneBGName = "Background";

        private MonsterMoveBoard m_CurMoveBoard;
        private PlayerController m_Control;
        private GameObject m_FightRoot;
        private List<SceneDesc> m_SceneBGList;
        private Camera m_Camera;
        private Transform m_BoardTrans;
        /// <summary>
        /// Starts paused, so Simulate does nothing until StartSimulate runs.
        /// </summary>
        private bool m_bIsPause = true;
        public bool IsPause
        {
            get
            {
                return m_bIsPause;
            }
            set
            {
                // Acts only on a real change. Board turning is the opposite of pause, so pausing
                // stops rotation and unpausing resumes it.
                if (m_bIsPause != value)
                {
                    m_bIsPause = value;
                    MoveBoardTurnEnable(!value);
                }
            }
        }
        private bool m_bIsEnterGame = false;
        public bool IsEnterGame
        {
            get
            {
                return m_bIsEnterGame;
            }
        }
        public MonsterMoveBoard Board
        {
            get
            {
                return m_CurMoveBoard;
            }
        }

        private GameObject m_SceneBG;
        private GameObject m_Treasure = null;

        private MoveTool m_Move;
        private Coroutine m_WaitStage;

        /// <summary>
        /// Runs when level 1 loads and no fight scene is loading.
        /// </summary>
        public void Init()
        {
            MainUI.InitMainUI();

            InitControl();
            InitRule();
            NGUITools.AddMissingComponent<AudioListener>(this.gameObject);
            InitSetting();
        }

        public void StartSimulate()
        {
            // Unpausing also enables turning on the current board, if there is one.
            IsPause = false;
            m_Control.SetEnable(true);
            m_bIsEnterGame = true;
        }





        public void EndSimulate()
        {
            // The flag guard makes a second call do nothing, so weapons and treasure are not
            // released twice.
            if (IsEnterGame)
            {
                IsPause = true;
                m_Control.SetEnable(false);
                m_bIsEnterGame = false;
                ReleaseWeapon();
                DestroyTreasure();
            }
        }


        public void Simulate(float fDeltaTime)
        {
            if (IsPause)
            {
                return;
            }
            if (m_CurMoveBoard != null)
            {
                m_CurMoveBoard.Simulate(fDeltaTime);
            }
            if (m_Rules != null)
            {
                m_Rules.Simulate(fDeltaTime);
            }
        }

        /// <summary>
        /// Weapons step on the fixed timestep and are not gated by IsPause.
        /// </summary>
        public void SimulateFix(float fDeltaTime)
        {
            SimulateWeapon(fDeltaTime);
        }

        /// <summary>
        /// Filled by InitWeapon. Index 0 is the centre weapon, with no position or angle offset.
        /// </summary>
        private List<Weapon> m_Weapon = new List<Weapon>();
        public Vector3 WeaponDir
        {
            get
            {
                if (m_Weapon.Count > 0)
                {
                    return m_Weapon[0].transform.forward;
                }
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Needs m_FightRoot and m_BoardTrans, which exist only after EnterBattle has run on a
        /// fight-level load. The callback is passed to the board's Init.
        /// </summary>
        public void InitMoveBoard(StageDesc desc, System.Action callback = null)
        {
            m_CurMoveBoard = ResourceMgr.CreateMonsterBoard(desc.MonsterBoardType);
            m_CurMoveBoard.transform.parent = m_FightRoot.transform;
            m_CurMoveBoard.transform.position = m_BoardTrans.position;
            m_CurMoveBoard.transform.forward = m_BoardTrans.forward;
            m_CurMoveBoard.Init(callback);

            m_CurMoveBoard.CreateMonster(desc);
        }

        public void ReleaseMoveBoard(System.Action callback = null, bool forceRelease = false)
        {
            if (m_CurMoveBoard != null)
            {
                m_CurMoveBoard.Release(forceRelease, callback);
            }
        }

        private void InitControl()
        {
            if (m_Control == null)
            {
                m_Control = PlayerController.Create();
                m_Control.enabled = false;
            }
        }

        private void InitRule()
        {
            m_Rules.Init();
        }



        public void InitMonster(StageDesc desc)
        {
            if (m_CurMoveBoard != null)
            {
                m_CurMoveBoard.CreateMonster(desc);
            }
        }

        /// <summary>
        /// 初始化子弹
        /// </summary>
        /// <param name="desc"></param>
        public void InitWeapon(WeaponDesc desc)
        {
            // Nothing is created while there is no board or the board reports that it is not
            // turning.
            if (m_CurMoveBoard == null || !m_CurMoveBoard.IsTurning)
            {
                return;
            }
            Vector3 vPos;
            Vector3 vAngle;
            // Replacement weapons take the current centre weapon's pose, so the aim carries over.
            // The first set starts from the ship's transform.
            if (m_Weapon.Count > 0)
            {
                vPos = m_Weapon[0].transform.position;
                vAngle = m_Weapon[0].transform.eulerAngles;
                foreach (var item in m_Weapon)
                {
                    item.onRelease();
                }
                m_Weapon.Clear();
            }
            else
            {
                vPos = m_CurMoveBoard.ShipTran.position;
                vAngle = m_CurMoveBoard.ShipTran.eulerAngles;
            }

            Vector3 vDeltaAngle = Vector3.zero;
            Vector3 vDeltaPos = Vector3.zero;

            // Lateral spacing between neighbouring weapons, in FightRoot's local units.
            float fDeltaX = 0.6f;

            // Offsets add up and alternate sides. With ShootDeltaDegree 10 and five weapons, yaw
            // offsets are 0, +10, -10, +20 and -20, and x offsets are 0, 0.6, -0.6, 1.2 and -1.2.
            for (int i = 0; i < desc.OnceShootBulletNum; ++i)
            {
                Weapon wp = ResourceMgr.CreateWeapon(desc);
                wp.transform.parent = m_FightRoot.transform;
                wp.transform.position = vPos;

                float deltaPos = i * fDeltaX;
                float deltaAngle = desc.ShootDeltaDegree * i;
                if (i > 0)
                {
                    deltaAngle = deltaAngle * ((i % 2) > 0 ? 1f : -1f);
                    deltaPos = deltaPos * (i % 2 > 0 ? 1f : -1f);
                }
                vDeltaPos.x += deltaPos;
                vDeltaAngle.y += deltaAngle;
                wp.transform.eulerAngles = vAngle + vDeltaAngle;
                // The position offset is in FightRoot's space, and FightRoot is created at the
                // origin with no rotation. The spread therefore runs along FightRoot's X axis
                // whatever the aim.
                wp.transform.localPosition = wp.transform.localPosition + vDeltaPos;
                m_Weapon.Add(wp);
            }
        }

        public void ReleaseBullet()
        {
            if (m_Weapon.Count > 0)
            {
                foreach (Weapon w in m_Weapon)
                {
                    w.ReleaseBullet();
                }
            }
        }

        public void ReleaseWeapon()
        {
            if (m_Weapon.Count > 0)
            {
                foreach (var item in m_Weapon)
                {
                    item.onRelease();
                }
            }
            // Clears the list in every case, so later Fire and SimulateWeapon calls see no
            // weapons.
            m_Weapon.Clear();
        }


        public void MoveBoardTurnEnable(bool enable)
        {
            if (m_CurMoveBoard != null)
            {
                m_CurMoveBoard.EnableTurn(enable);
            }
        }



        public void MoveBoardVisible(bool visible)
        {
            // Toggles only when visibility really changes.
            if (m_CurMoveBoard != null && m_CurMoveBoard.gameObject.activeSelf != visible)
            {
                m_CurMoveBoard.gameObject.SetActive(visible);
            }
        }

        public void CreateTreasure()
        {
            // Placed two units below the board and facing opposite the centre weapon. With no
            // weapons, WeaponDir is zero.
            m_Treasure = ResourceMgr.CreateTreasure(Board.transform.position + Vector3.down * 2, -WeaponDir);
        }

        public void CreateTreasureEffect()
        {
            // Reads m_Treasure, so CreateTreasure must have run first. The effect lasts 4 seconds.
            PlayEffect.PlayGameEffect(ObjType.KaiXiang_01, m_Treasure.transform.position, Vector3.up, null, 4f);
            SoundMgr.GetInstance().Play2DSound(AudioType.Reward, false,1f);
        }

        public void DestroyTreasure()
        {
            if (m_Treasure != null)
            {
                ResourceMgr.DestroyObj(ObjType.baoxiang, m_Treasure);
                m_Treasure = null;
            }
        }

        public void CameraMoveToTreasure(float DelayTime, System.Action callback = null)
        {
            // The camera stops 3 units short of the treasure on the line from camera to treasure,
            // facing it. For example, camera (0,0,0) and treasure (0,0,10) give (0,0,7).
            Vector3 vDir =  (m_Treasure.transform.position - m_Camera.transform.position).normalized;
            
            Vector3 vDest = m_Treasure.transform.position - vDir * 3f;
            m_Move.MoveTo(vDest, Tools.MathTool.ForwardToAngle(vDir), 30, 20f, 2f, callback);
        }

        public void WaitStage(float waitTime, System.Action callback = null)
        {
            // A new wait replaces the one still pending, so only its callback runs.
            if (m_WaitStage != null)
            {
                StopCoroutine(m_WaitStage);
            }
            m_WaitStage = StartCoroutine(WaitTime(waitTime, callback));
        }

        public bool Fire()
        {
            bool result = false;
            if (m_Weapon.Count > 0)
            {
                foreach (Weapon w in m_Weapon)
                {
                    // w.Fire() is evaluated before ||, so every weapon fires even after one
                    // succeeds. The result is true if any weapon fired.
                    result = w.Fire() || result;
                }
            }
            return result;
        }



        public Vector3 WorldToUIPos(Vector3 vPos)
        {
            return Tools.MathTool.WorldPosToNGUIPos(m_Camera, vPos);
        }

        public void LoadScene(string SceneName)
        {
            UILoading.LoadScene(SceneName);
        }



        private void CreateFightRoot()
        {
            m_FightRoot = new GameObject();
            m_FightRoot.name = "FightRoot";
            m_FightRoot.transform.position = Vector3.zero;
        }

        /// <summary>
        /// 进入战斗 初始化Transform
        /// </summary>
        private void EnterBattle()
        {
            // The fight root and scene transforms must exist before StartSimulate, and
            // ChangeSceneBG needs the camera that InitTrans finds.
            CreateFightRoot();
            InitTrans();
            StartSimulate();
            ChangeSceneBG();
        }

        /// <summary>
        /// Unity calls this after each scene load with that scene's build index. Index 0 is
        /// ignored.
        /// </summary>
        void OnLevelWasLoaded(int level)
        {
            switch (level)
            {
                case 0:
                    break;
                case 1:
                    // The loading flag tells an app start on level 1 apart from a return to level
                    // 1 from a fight.
                    if (!UILoading.isLoadingFightScene)
                    {
                        Init();
                        ThirdPartEventTool.UnitEvent(ThirdPartEventType.StartLoading);
                    }
                    else
                    {
                        DestroyTreasure();
                    }
                    break;
                default:
                    EnterBattle();
                    break;
            }
        }

        private void SimulateWeapon(float fDeltaTime)
        {
            if (m_Weapon.Count > 0)
            {
                foreach (Weapon w in m_Weapon)
                {
                    w.Simulate(fDeltaTime);
                }
            }
        }

        private void InitTrans()
        {
            m_BoardTrans = GameObject.Find(cfg_SceneBoardTransName).transform;
            var cameraObj = GameObject.Find(cfg_SceneCameraName);
            // Adds a Camera if the object lacks one. It renders only the Default and LivingObj
            // layers, and depth -1 places it below cameras with a higher depth.
            m_Camera = NGUITools.AddMissingComponent<Camera>(cameraObj);
            m_Camera.cullingMask = LayerMask.GetMask("Default", "LivingObj");
            m_Camera.depth = -1;
            AudioListener audio = m_Camera.GetComponent<AudioListener>();
            if (audio != null)
            {
                // Init gave this system's object an AudioListener, and Unity expects only one
                // active listener, so the scene camera's listener is turned off.
                audio.enabled = false;
            }
            // Used by CameraMoveToTreasure.
            m_Move = NGUITools.AddMissingComponent<MoveTool>(m_Camera.gameObject);
        }

        private void InitSetting()
        {
            // Shader level 20 means shader model 2.0. Devices below it get shadows disabled.
            if (SystemInfo.graphicsShaderLevel < 20) 
                QualitySettings.shadows = ShadowQuality.Disable;
        }

        private void ChangeSceneBG()
        {
            // The background object and the scene list are cached, so later battles reuse them.
            if (m_SceneBG == null)
            {
                m_SceneBG = GameObject.Find(cfg_SceneBGName);
            }
            if (m_SceneBGList == null)
            {
                m_SceneBGList = TableMgr.GetInstance().GetSceneDescList();
            }
            if (m_SceneBGList != null && m_SceneBGList.Count > 0)
            {
                // Integer Random.Range excludes the upper bound, so the index stays within the
                // list. The same entry colours both the background and the camera fog.
                int i = Random.Range(0, m_SceneBGList.Count);
                // Renderer.material creates a per-renderer copy, so the shared material asset is
                // not changed.
                m_SceneBG.GetComponent<MeshRenderer>().material.SetColor("_FogColor", m_SceneBGList[i].BGColor);
                CameraFog cameraFog = m_Camera.GetComponent<CameraFog>();
                if (cameraFog != null)
                {
                    cameraFog.ChangeColor(m_SceneBGList[i].CameraFogColor);
                }
            }
        }



        /// <summary>
        /// Runs as a coroutine that WaitStage can stop. The callback then never runs.
        /// </summary>
        IEnumerator WaitTime(float waitTime, System.Action callBack = null)
        {
            yield return new WaitForSeconds(waitTime);

            if (callBack != null)
            {
                callBack();
            }
        }
    }

}
