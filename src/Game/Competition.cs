/*
 * Runs one level as a state machine that Simulate advances each frame. StartGame loads the scene
 * and sets PrepareGame. The first Simulate after the scene is entered moves to Gaming and raises
 * the first stage's board. Callbacks from the board, camera and wait only set flags, and
 * SimulateGaming reads those flags to start, clear or advance stages and to judge each throw. A
 * throw ends once every fired bullet has reported, and the result is a clear, a loss or more play.
 * After the last stage, ShowResult waits for the camera and a two-second pause before the win,
 * while Init's event handlers cover touches, weapon choice, revive and leaving.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The rules of a level: its stages in turn, the throws, winning and losing, and the rewards.
    /// Weapons, bullets, monsters and callbacks only report to it; Simulate acts on the reports, so no
    /// list is changed while its owner walks it.
    /// </summary>
    public class Competition
    {
        /// <summary>
        /// Simulate acts on neither Invail nor EndGame, so play stays stopped until StartGame or
        /// OnContinueGame sets another state.
        /// </summary>
        private CompetitionState m_eState = CompetitionState.Invail;
        private CompetitionResult m_eResult = CompetitionResult.Invail;
        private LevelDesc m_Level;
        private WeaponDesc m_Weapon;
        /// <summary>
        /// The stage number that is shown and reported is this index plus one.
        /// </summary>
        private int m_nStageIndex;

        private bool m_bBoardLive;          // the stage's board is out of the pool
        private bool m_bBoardUp;            // the board has risen
        private bool m_bBoardDown;          // the cleared board has sunk
        private bool m_bStageReady;         // the board turns and the weapons are on
        /// <summary>
        /// Set by callbacks and cleared by SimulateTreasure as soon as it acts on them.
        /// </summary>
        private bool m_bTreasureReached;
        private bool m_bTreasureOpened;

        private bool m_bTouch;
        /// <summary>
        /// Each successful Fire adds OnceShootBulletNum here, and each ReportMoveEnd or
        /// ReportHitOther adds one to m_nArrivedBullet.
        /// </summary>
        private int m_nThrownBullet;
        private int m_nArrivedBullet;
        private bool m_bThrowDamage;
        private bool m_bHitOther;

        private bool m_bRearm;
        /// <summary>
        /// 0 means no weapon ran dry; only one ID is held, so a second report before
        /// HandleDryWeapon runs replaces the first.
        /// </summary>
        private int m_nDryWeaponID;
        /// <summary>
        /// Bullets used per weapon ID, summed between frames and passed to ServerDataSystem at the
        /// start of each SimulateGaming.
        /// </summary>
        private Dictionary<int, int> m_UsedBullet = new Dictionary<int, int>();

        private decimal m_nCoin;

        public void Init()
        {
            EventManager.Add(EventsDefine.Event_PlayerTouch, OnPlayerTouch);
            EventManager.Add<WeaponDesc>(EventsDefine.Event_SelectWeapon, OnSelectWeapon);
            EventManager.Add(EventsDefine.Event_ContinueGame, OnContinueGame);
            EventManager.Add(EventsDefine.Event_EndGame, OnEndGame);
        }

        /// <summary>
        /// Leaves any fight still running, then loads the level's scene with the current weapon.
        /// </summary>
        public void StartGame(int level)
        {
            LeaveFight();
            m_Level = TableMgr.GetInstance().GetLevelDesc(level);
            m_Weapon = TableMgr.GetInstance().GetWeaponDesc(ServerDataSystem.GetInstance().PlayerLocalData.CurWeaponID);
            // -1 so that the first NextStage uses StageList[0].
            m_nStageIndex = -1;
            m_nCoin = 0;
            m_bRearm = false;
            ResetThrow();
            m_eResult = CompetitionResult.Invail;
            m_eState = CompetitionState.PrepareGame;
            GameLogicSystem.GetInstance().LoadScene(m_Level.LevelMap);
        }

        public void Simulate(float fDeltaTime)
        {
            // Nothing runs until the game scene is entered, so PrepareGame waits out the scene
            // load.
            if (!GameLogicSystem.GetInstance().IsEnterGame)
            {
                return;
            }
            switch (m_eState)
            {
                case CompetitionState.PrepareGame:
                    m_eState = CompetitionState.Gaming;
                    NextStage();
                    break;
                case CompetitionState.Gaming:
                    SimulateGaming();
                    break;
                case CompetitionState.ShowResult:
                    SimulateTreasure();
                    break;
            }
        }

        public bool AllBulletArrive
        {
            // With no throw both counts are 0, so this is true; with 3 thrown and 2 arrived it
            // stays false until the last bullet reports.
            get { return m_nArrivedBullet >= m_nThrownBullet; }
        }

        public void ReportMoveEnd()
        {
            m_nArrivedBullet++;
        }

        public void ReportHitOther()
        {
            // Counts the bullet as arrived and sets the flag that ends the next SimulateGaming
            // with HitOtherLose.
            m_nArrivedBullet++;
            m_bHitOther = true;
        }

        public void ReportDamage(decimal damage)
        {
            // The amount is ignored; only whether this throw did any damage matters.
            m_bThrowDamage = true;
        }

        public void ReportCoin(decimal coin)
        {
            m_nCoin += coin;
        }

        public void ReportUseBullet(int weaponID, int num)
        {
            int used;
            // TryGetValue leaves used at 0 for a new weapon ID, so the first report stores num
            // alone.
            m_UsedBullet.TryGetValue(weaponID, out used);
            m_UsedBullet[weaponID] = used + num;
        }

        public void ReportNeedInitWeapon(int weaponID)
        {
            m_nDryWeaponID = weaponID;
        }

        private void SimulateGaming()
        {
            GameLogicSystem system = GameLogicSystem.GetInstance();
            bool bTouch = m_bTouch;
            // The touch is consumed every frame, so a touch made while the board moves or bullets
            // fly is dropped, not queued.
            m_bTouch = false;

            foreach (var used in m_UsedBullet)
            {
                ServerDataSystem.GetInstance().UseBullet(used.Key, used.Value, true);
            }
            m_UsedBullet.Clear();

            // Checked before the board flags and the throw result, so this loss overrides a clear
            // in the same frame.
            if (m_bHitOther)
            {
                GameOver(CompetitionResult.HitOtherLose);
                return;
            }
            if (m_bBoardDown)
            {
                m_bBoardDown = false;
                NextStage();
            }
            if (m_bBoardUp)
            {
                m_bBoardUp = false;
                StartStage();
            }
            // While the board is moving or bullets are still out, there is no judging, arming or
            // firing.
            if (!m_bStageReady || !AllBulletArrive)
            {
                return;
            }

            // Every bullet of the last throw has ended: it cleared the stage, or it lost if it hurt
            // no monster.
            if (m_nThrownBullet > 0)
            {
                // Copied first because ResetThrow clears the flag.
                bool bDamage = m_bThrowDamage;
                ResetThrow();
                // The clear is checked before the no-damage loss, so a throw that kills the last
                // monster counts as a clear.
                if (system.Board.AllMonsterDead)
                {
                    StageClear();
                    return;
                }
                // Monsters are left and no bullet of the throw did damage, for example 3 bullets
                // that all arrived without a hit.
                if (!bDamage)
                {
                    GameOver(CompetitionResult.MoveLose);
                    return;
                }
            }

            HandleDryWeapon();
            if (m_bRearm)
            {
                m_bRearm = false;
                system.InitWeapon(m_Weapon);
                MainUI.EnableBlood(true);
            }
            // With a three-bullet weapon the thrown count rises by 3, and AllBulletArrive holds it
            // back until three reports come in.
            if (bTouch && system.Fire())
            {
                m_nThrownBullet += m_Weapon.OnceShootBulletNum;
            }
        }

        private void NextStage()
        {
            m_nStageIndex++;
            // StageClear passes the sinking callback only while a later stage exists, so this
            // index stays within StageList.
            StageDesc desc = TableMgr.GetInstance().GetStageDesc(m_Level.StageList[m_nStageIndex]);
            m_bStageReady = false;
            m_bBoardLive = true;
            // The rise callback only sets a flag; StartStage runs on a later SimulateGaming.
            GameLogicSystem.GetInstance().InitMoveBoard(desc, () => { m_bBoardUp = true; });
        }

        private void StartStage()
        {
            GameLogicSystem system = GameLogicSystem.GetInstance();
            m_bStageReady = true;
            system.MoveBoardTurnEnable(true);
            system.InitWeapon(m_Weapon);
            MainUI.EnableBlood(true);
            int stage = m_nStageIndex + 1;
            EventManager.Trigger<int>(EventsDefine.Event_StageChange, stage);
            ThirdPartEventTool.UnitLevel(m_Level.ID, stage);
        }

        /// <summary>
        /// The board blasts and sinks; after the last stage the camera goes to the treasure instead.
        /// </summary>
        private void StageClear()
        {
            GameLogicSystem system = GameLogicSystem.GetInstance();
            m_bStageReady = false;
            m_bBoardLive = false;
            EventManager.Trigger(EventsDefine.Event_OneShootFinish);
            // For example, with 3 stages, indices 0 and 1 sink the board and move on, and index 2
            // goes to the treasure.
            if (m_nStageIndex < m_Level.StageList.Count - 1)
            {
                system.ReleaseMoveBoard(() => { m_bBoardDown = true; });
                return;
            }
            system.CreateTreasure();
            // Released without a callback, so m_bBoardDown stays false and no further stage is
            // loaded.
            system.ReleaseMoveBoard();
            system.CameraMoveToTreasure(0f, () => { m_bTreasureReached = true; });
            m_eState = CompetitionState.ShowResult;
        }

        private void SimulateTreasure()
        {
            if (m_bTreasureReached)
            {
                m_bTreasureReached = false;
                GameLogicSystem.GetInstance().CreateTreasureEffect();
                // The win is declared two seconds after the treasure effect starts, through the
                // m_bTreasureOpened flag.
                GameLogicSystem.GetInstance().WaitStage(2f, () => { m_bTreasureOpened = true; });
            }
            if (m_bTreasureOpened)
            {
                m_bTreasureOpened = false;
                GameOver(CompetitionResult.Win);
            }
        }

        /// <summary>
        /// Adds the coins gathered, and the level's award on a win, to the player and shows the result.
        /// </summary>
        private void GameOver(CompetitionResult result)
        {
            m_eResult = result;
            m_eState = CompetitionState.EndGame;
            bool bWin = result == CompetitionResult.Win;
            // For example, 150 coins gathered and an award of 500 give 650 on a win and 150 on a
            // loss.
            decimal coin = m_nCoin + (bWin ? m_Level.Award_Coin : 0);
            // Cleared so that a revive followed by another game over does not pay these coins
            // again.
            m_nCoin = 0;
            List<int> weapons = new List<int>();
            if (bWin && m_Level.Award_WeaponID > 0)
            {
                weapons.Add(m_Level.Award_WeaponID);
            }
            GameLogicSystem.GetInstance().EndSimulate();
            // Also locks a weapon that ran dry on the final throw, which SimulateGaming would not
            // reach again.
            HandleDryWeapon();
            ServerDataSystem.GetInstance().AddCoin(coin, false);
            SoundMgr.GetInstance().Play2DSound(bWin ? AudioType.Victroy : AudioType.Lose);
            EventManager.Trigger<bool, decimal, List<int>, Dictionary<int, int>>(EventsDefine.Event_GameOver, bWin, coin, weapons, new Dictionary<int, int>());
        }

        /// <summary>
        /// A weapon that ran dry is locked and the default weapon 1 is selected in its place.
        /// </summary>
        private void HandleDryWeapon()
        {
            // 0 means no weapon ran dry since the last call.
            if (m_nDryWeaponID > 0)
            {
                int weaponID = m_nDryWeaponID;
                m_nDryWeaponID = 0;
                EventManager.Trigger<int>(EventsDefine.Event_LockWeapon, weaponID);
                EventManager.Trigger<WeaponDesc>(EventsDefine.Event_SelectWeapon, TableMgr.GetInstance().GetWeaponDesc(1));
            }
        }

        private void ResetThrow()
        {
            m_nThrownBullet = 0;
            m_nArrivedBullet = 0;
            m_bThrowDamage = false;
            m_bHitOther = false;
        }

        private void LeaveFight()
        {
            GameLogicSystem system = GameLogicSystem.GetInstance();
            if (m_bBoardLive)
            {
                m_bBoardLive = false;
                system.ReleaseMoveBoard(null, true);
            }
            system.EndSimulate();
        }

        private void OnPlayerTouch()
        {
            m_bTouch = true;
        }

        /// <summary>
        /// During a fight the weapons are armed again with the selected one (the multi-shot video
        /// hands in a copy that throws three at once).
        /// </summary>
        private void OnSelectWeapon(WeaponDesc desc)
        {
            // Outside Gaming the choice is ignored here; StartGame and OnContinueGame read
            // CurWeaponID instead.
            if (m_eState == CompetitionState.Gaming)
            {
                m_Weapon = desc;
                m_bRearm = true;
            }
        }

        /// <summary>
        /// Revive after a lost throw: the same stage goes on with fresh weapons.
        /// </summary>
        private void OnContinueGame()
        {
            // Only a game that ended in a loss can go on; a win or any other state is ignored.
            if (m_eState != CompetitionState.EndGame || m_eResult == CompetitionResult.Win)
            {
                return;
            }
            ResetThrow();
            m_Weapon = TableMgr.GetInstance().GetWeaponDesc(ServerDataSystem.GetInstance().PlayerLocalData.CurWeaponID);
            m_bRearm = true;
            // m_bStageReady is left as it was when the game ended, so after a MoveLose the next
            // ready frame arms the weapons through m_bRearm.
            m_eState = CompetitionState.Gaming;
            GameLogicSystem.GetInstance().StartSimulate();
        }

        private void OnEndGame()
        {
            LeaveFight();
            // Invail keeps Simulate from acting while the main scene loads.
            m_eState = CompetitionState.Invail;
            GameLogicSystem.GetInstance().LoadScene("Main");
        }
    }
}
