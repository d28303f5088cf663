/*
 * Runs a rotating board that carries one stage's monsters. CreateMonster resets the board, takes
 * formation positions from a waypoint prefab or from one of the shape generators, spawns monsters
 * from the stage's ID list onto them and totals their HP. Each frame Simulate turns the board
 * about its local Y axis while turning is enabled: it eases the turn rate toward a signed target
 * and reverses it now and then at random, then ticks every monster and removes dead ones. Once
 * damage reported through OnHitMonster brings the remaining HP down to the stage's threshold, the
 * turn pattern comes from the stage's hard stage list instead. Init caches the transform, the
 * Weapon child and the MoveTool, and Release plays the exit and destroys the board through
 * ResourceMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using System.Linq;

namespace Game
{
    public class MonsterMoveBoard : MonoBehaviour
    {
        const string cfg_BoardObjPath = "Prefab/MoveBoard/MoveBoard";

        /// <summary>
        /// Signed target turn rate in degrees per second, since Simulate passes delta time times
        /// the current rate to Transform.Rotate. The sign sets the direction, and on a fresh board
        /// the starting 50 makes the first CalcMaxSpeed pick a negative target.
        /// </summary>
        float fMaxTurnSpeed = 50;

        /// <summary>
        /// Rate actually applied each frame. CalcSpeed moves it toward fMaxTurnSpeed, while
        /// direction changes and hard stage steps set it back to a start value.
        /// </summary>
        float fCurTurnSpeed = 0;
        /// <summary>
        /// Reused rotation vector whose y alone is written each frame, so x and z stay at their
        /// default zero and the board turns only about its local Y axis.
        /// </summary>
        Vector3 vTurnVec;
        /// <summary>
        /// Seconds the ramp takes to cover the full fMaxTurnSpeed from zero, used as the divisor in
        /// CalcSpeed. Clear and DoNormalStage put it back to 1, and a TurnDesc can replace it.
        /// </summary>
        float fExtraSpeedTime = 1f;

        /// <summary>
        /// Monsters currently on the board, parented to it in CreateMonster. SimulateMonster drops
        /// the dead ones, and IsFree compares this count with m_nObstacle.
        /// </summary>
        List<LivingObj> m_MonsterList = new List<LivingObj>();
        // 回收跑道上的废弃怪物
        List<LivingObj> m_ReleaseMonsterList = new List<LivingObj>();

        /// <summary>
        /// Cached by Init; every later positioning and rotation goes through it, so Init has to run
        /// before Simulate, CreateMonster or Release.
        /// </summary>
        Transform m_Trans;
        bool m_bIsTurning = false;
        /// <summary>
        /// Set only by CreateMonster. The formation geometry, speed range, timers, hard stage list
        /// and blast effect are all read from it afterward.
        /// </summary>
        StageDesc m_CurDesc;
        Transform m_ShipTrans;

        /// <summary>
        /// Both values are decimal. Their ratio drives the blood bar in OnHitMonster and the
        /// threshold test in IsInHardStage.
        /// </summary>
        decimal m_TotalHp = 0;
        decimal m_CurHp = 0;

        /// <summary>
        /// m_vPos is where the board stood when Init ran. m_vStartPos is 15 units below it; the
        /// board is moved there at once, and Release sends it back there.
        /// </summary>
        Vector3 m_vPos = Vector3.zero;
        Vector3 m_vStartPos = Vector3.zero;

        /// <summary>
        /// Number of obstacle entries in the current layout, counted per position in CreateMonster.
        /// IsFree treats the board as cleared when no more monsters than this remain.
        /// </summary>
        int m_nObstacle = 0;

        /// <summary>
        /// Added or reused by Init. Both Init and Release route their movement and callbacks
        /// through its Waiting call.
        /// </summary>
        MoveTool m_Move = null;

        void Awake()
        {

        }

        public void Init(System.Action CallBack = null)
        {
            m_Trans = transform;
            // Looked up by name. Monsters created later are turned to face against this child's
            // forward.
            m_ShipTrans = transform.Find("Weapon");

            m_vPos = m_Trans.position;
            // The start point is 15 world units straight down from the placed position. The placed
            // position then becomes the target handed to MoveTool.
            m_vStartPos = m_vPos + Vector3.down * 15;
            m_Trans.position = m_vStartPos;

            m_Move = NGUITools.AddMissingComponent<MoveTool>(gameObject);
            // The caller's callback is passed on to MoveTool and not invoked here.
            m_Move.Waiting(m_vPos, m_Trans.eulerAngles, 0.1f, CallBack);
        }

        /// <summary>
        /// Per-frame entry point driven by the caller's own delta time. Turning depends on
        /// EnableTurn and on m_bHardStageEnable, while monsters are simulated in every case.
        /// </summary>
        public void Simulate(float fDeltaTime)
        {
            // A negative hard stage entry stops the board until the next stage.
            if (m_bIsTurning && m_bHardStageEnable)
            {
                // Runs before CalcSpeed, so a reset of fCurTurnSpeed or a new fMaxTurnSpeed made
                // this frame already shapes this frame's ramp step.
                CalcChangeFwd(fDeltaTime);
                CalcSpeed(fDeltaTime);

                if (fCurTurnSpeed != 0)
                {
                    // Degrees for this frame. Example: at 50 degrees per second and a delta of
                    // 0.02, the board turns 1 degree about its own Y axis.
                    vTurnVec.y = fDeltaTime * fCurTurnSpeed;
                    m_Trans.Rotate(vTurnVec, Space.Self);
                }
            }

            SimulateMonster(fDeltaTime);
        }

        /// <summary>
        /// Dead monsters are gathered during the foreach and removed only afterward, because
        /// removing from m_MonsterList while enumerating it makes List's enumerator throw.
        /// </summary>
        public void SimulateMonster(float fDeltatime)
        {
            foreach (LivingObj monster in m_MonsterList)
            {
                // A monster that dies during its own Simulate call is released in the same frame.
                monster.Simulate(fDeltatime);
                if (monster.isDead)
                {
                    m_ReleaseMonsterList.Add(monster);
                }
            }

            if (m_ReleaseMonsterList.Count > 0)
            {
                foreach (LivingObj monster in m_ReleaseMonsterList)
                {
                    // onRelease runs before removal. The scratch list is cleared afterward, so a
                    // monster is never released twice on a later frame.
                    monster.onRelease();
                    m_MonsterList.Remove(monster);
                }

                m_ReleaseMonsterList.Clear();
            }
        }

        /// <summary>
        /// The non-forced path plays the blast effect and sound if the stage defines an effect,
        /// sends the board back to m_vStartPos through MoveTool, and destroys it and runs callback
        /// only in MoveTool's completion action. The forced path destroys at once and never calls
        /// callback.
        /// </summary>
        public void Release(bool forceRelease = false, System.Action callback = null)
        {
            if (!forceRelease)
            {
                if (m_CurDesc.BoardBlastEffect != ObjType.Invail)
                {
                    PlayEffect.PlayGameEffect(m_CurDesc.BoardBlastEffect, m_Trans.position, m_Trans.forward, null, 3);
                    SoundMgr.GetInstance().Play2DSound(AudioType.BoardBlast);
                }

                m_Move.Waiting(m_vStartPos, m_Trans.eulerAngles, 0.1f, () =>
                {
                    ResourceMgr.DestroyObj(m_CurDesc.MonsterBoardType, this.gameObject);
                    if (callback != null)
                    {
                        callback();
                    }
                });

            }
            else
            {
                ResourceMgr.DestroyObj(m_CurDesc.MonsterBoardType, this.gameObject);
            }

            // Monsters are released right away on both paths, not inside the MoveTool completion
            // action.
            ReleaseMonster();
        }

        /// <summary>
        /// This and the two properties below pass through values of the current StageDesc for
        /// callers; nothing in this class reads them.
        /// </summary>
        public float PingPongTime
        {
            get
            {
                return m_CurDesc.fPingPongTime;
            }
        }

        public float PingPongSpeed
        {
            get
            {
                return m_CurDesc.fPingPongSpeed;
            }
        }

        public float PingPongDeltaTime
        {
            get
            {
                return m_CurDesc.fPingPongDeltaTime;
            }
        }

        // 清理当前记录的状态
        public void Clear()
        {
            // Resets the ramp, the direction timer, the obstacle count and hard stage progress.
            // fMaxTurnSpeed, m_TotalHp and m_CurHp are left as they are, so the CalcMaxSpeed call
            // in CreateMonster flips the previous stage's direction.
            fCurTurnSpeed = 0;
            ChangeFwdCurTime = 0;
            m_nObstacle = 0;
            fExtraSpeedTime = 1f;
            m_fHardStageDeltaTime = 0;
            m_fCurHardStageTime = 0;
            // Index 0 together with a hold time of 0 means the first SimulateHardStage call after
            // the threshold is met goes straight to entry 1.
            m_nHardStageIndex = 0;
            m_bHardStageEnable = true;

            // Turning stays off until EnableTurn(true), which also keeps AllMonsterDead false in
            // the meantime.
            m_bIsTurning = false;

            if (m_MonsterList.Count > 0)
            {
                foreach (LivingObj monster in m_MonsterList)
                {
                    monster.onRelease();
                }

                m_MonsterList.Clear();
            }
        }

        public void CreateMonster(StageDesc desc)
        {
            // Clear resets speed, timers, the hard stage and the obstacle count and releases old
            // monsters before the new description is used, so a board can be reused across stages.
            Clear();
            m_CurDesc = desc;
            // The new target takes the opposite sign of the one left from the last stage or hard
            // stage step, with a random magnitude from this stage's range.
            CalcMaxSpeed();

            // Generated positions come back sorted by z and then x, and prefab positions sorted by
            // waypoint Group. The run-based ID assignment below follows that order, so each
            // monster type fills neighbouring rows.
            List<Vector3> localPosList = CalcMonsterLocalPosList();

            int nMon = m_CurDesc.MonsterIDList.Count;
            if (nMon > 0)
            {
                // Integer division, so any positions beyond nMon * segmentCount all go to the
                // last monster type rather than being dropped. With fewer positions than IDs each
                // position takes the next ID and the IDs left over are not used.
                int segmentCount = Mathf.Max(1, localPosList.Count / nMon);
                int curSegment = 0;

                // The total is rebuilt from scratch here, and m_CurHp is set to it after the loop.
                m_TotalHp = 0;

                for (int i = 0; i < localPosList.Count; ++i)
                {
                    // Monsters are spread over MonsterIDList in equal consecutive runs of
                    // segmentCount positions; the last type absorbs the remainder. Example: 10
                    // positions, 3 IDs gives segmentCount 3, so indices 0-2 use ID 0, 3-5 ID 1,
                    // 6-9 ID 2.
                    if (i >= segmentCount && i % segmentCount == 0 && curSegment < (nMon - 1))
                    {
                        curSegment++;
                    }

                    MonsterDesc monsterDesc = TableMgr.GetInstance().GetMonsterDesc(m_CurDesc.MonsterIDList[curSegment]);
                    // Obstacles still count toward m_nObstacle and join m_MonsterList, but add
                    // nothing to m_TotalHp. The damage ratio and the hard stage threshold
                    // therefore refer only to the other monsters.
                    if (monsterDesc.MonGroup == MonsterGroup.Obstacle)
                    {
                        m_nObstacle++;
                    }

                    LivingObj monster = ResourceMgr.CreateMonster(monsterDesc);
                    if (monster != null)
                    {
                        monster.transform.parent = m_Trans;
                        // Positions are local to the board, so the monsters move with it as it
                        // rotates.
                        monster.transform.localPosition = localPosList[i];
                        // At spawn every monster faces opposite to the Weapon child's forward. As
                        // children of the board they then turn with it.
                        monster.transform.forward = -ShipTran.forward;
                        m_MonsterList.Add(monster);

                        if (monsterDesc.MonGroup != MonsterGroup.Obstacle)
                        {
                            m_TotalHp += monster.HP;
                        }
                    }
                }

                m_CurHp = m_TotalHp;
            }

            // The blood bar is set to full whether or not any monster was created.
            MainUI.SetBlood(1);
        }

        /// <summary>
        /// Controls rotation and all the direction and hard stage timers in Simulate. Monster
        /// simulation is unaffected.
        /// </summary>
        public void EnableTurn(bool enable)
        {
            m_bIsTurning = enable;
        }

        /// <summary>
        /// Does the same teardown as the tail of Clear and is used by Release. Counters, speeds and
        /// HP are left as they are.
        /// </summary>
        public void ReleaseMonster()
        {
            if (m_MonsterList != null && m_MonsterList.Count > 0)
            {
                foreach (LivingObj monster in m_MonsterList)
                {
                    monster.onRelease();
                }

                m_MonsterList.Clear();
            }
        }

        /// <summary>
        /// True only while turning is enabled and IsFree holds, so a board that was never turned on
        /// never reports itself cleared.
        /// </summary>
        public bool AllMonsterDead
        {
            get
            {
                return (IsFree && m_bIsTurning);
            }
        }

        public bool IsTurning
        {
            get
            {
                return m_bIsTurning;
            }
        }

        /// <summary>
        /// Example: 10 monsters including 2 obstacle entries reads true once any 8 of them have
        /// been removed.
        /// </summary>
        public bool IsFree
        {
            get
            {
                return (m_MonsterList.Count <= m_nObstacle);
            }
        }

        public Transform ShipTran
        {
            get
            {
                return m_ShipTrans;
            }
        }

        /// <summary>
        /// The remaining HP is clamped at zero before the ratio is taken. Example: total 1000,
        /// current 400 and a hit of 500 give -100, which is clamped to 0 for a bar value of 0. The
        /// same m_CurHp feeds IsInHardStage on the next frame.
        /// </summary>
        public void OnHitMonster(decimal RealDamage)
        {
            m_CurHp -= RealDamage;
            if (m_CurHp < 0)
            {
                m_CurHp = 0;
            }

            float value = (float)(m_CurHp / m_TotalHp);
            MainUI.SetBlood(value);
        }

        /// <summary>
        /// Moves a fixed step of |fMaxTurnSpeed| / fExtraSpeedTime * dt toward the target and snaps
        /// onto it when within one step. Example: target -50, ramp time 1, dt 0.02 and current 0
        /// give a step of 1 with sign -1, so the rate reaches -50 after 50 frames, one second.
        /// </summary>
        void CalcSpeed(float fDeltaTime)
        {
            float changeSpeed = Mathf.Abs(fMaxTurnSpeed / fExtraSpeedTime * fDeltaTime);
            changeSpeed *= (fMaxTurnSpeed > fCurTurnSpeed) ? 1 : -1;
            // The snap keeps the rate from overshooting the target and swinging around it when one
            // step is larger than the remaining gap.
            if (Mathf.Abs(fMaxTurnSpeed - fCurTurnSpeed) <= Mathf.Abs(changeSpeed))
            {
                fCurTurnSpeed = fMaxTurnSpeed;
                return;
            }
            else
            {
                fCurTurnSpeed += changeSpeed;
            }
        }

        /// <summary>
        /// ChangeFwdCurTime counts toward RandDeltaTime for random reversals. The hard stage fields
        /// hold the current hold time, the time elapsed in it, a 1-based index into HardStageList,
        /// and the flag that a negative entry clears.
        /// </summary>
        float ChangeFwdCurTime = 0;
        float m_fHardStageDeltaTime = 0;
        float m_fCurHardStageTime = 0;
        int m_nHardStageIndex = 0;
        bool m_bHardStageEnable = true;
        /// <summary>
        /// Once IsInHardStage holds, the random reversal below is skipped entirely and timing comes
        /// from SimulateHardStage.
        /// </summary>
        void CalcChangeFwd(float fDeltaTime)
        {
            if (IsInHardStage)
            {
                SimulateHardStage(fDeltaTime);
                return;
            }

            //固定时间触发，不覆盖当前状态
            if (ChangeFwdCurTime < m_CurDesc.RandDeltaTime)
            {
                // Time beyond RandDeltaTime is dropped when the timer resets, so each check lands
                // on the first frame at or past the interval.
                ChangeFwdCurTime += fDeltaTime;
                return;
            }

            ChangeFwdCurTime = 0;
            float randChangeFwdCheck = UnityEngine.Random.Range(0f, 1f);
            // Example: ChangeFwdProbability 0.25 reverses on about a quarter of checks. A value of
            // 1 reverses every time, since Random.Range(0f, 1f) never exceeds 1.
            if (randChangeFwdCheck <= m_CurDesc.ChangeFwdProbability)
            {
                CalcMaxSpeed();
                // The rate restarts from zero, so the board eases into the new direction through
                // CalcSpeed.
                fCurTurnSpeed = 0;
            }
        }

        /// <summary>
        /// The direction alternates: symbol is minus the sign of the current target, or +1 when the
        /// target is zero. Example: a target of 30 gives symbol -1, and with MinMoveSpeed 20 and
        /// MaxMoveSpeed 40 the new target lies between -40 and -20.
        /// </summary>
        void CalcMaxSpeed()
        {
            float symbol = 1;
            if (fMaxTurnSpeed != 0)
            {
                symbol = (fMaxTurnSpeed * -1) / Mathf.Abs(fMaxTurnSpeed);
            }

            fMaxTurnSpeed = symbol * UnityEngine.Random.Range(m_CurDesc.MinMoveSpeed, m_CurDesc.MaxMoveSpeed);
        }

        /// <summary>
        /// The waypoint prefab wins whenever it yields positions. A null or empty result falls back
        /// to the eType generator, and unlisted types get the fixed LRFB layout.
        /// </summary>
        List<Vector3> CalcMonsterLocalPosList()
        {
            List<Vector3> posList = LoadPrefabPos();
            if (posList == null || posList.Count <= 0)
            {
                switch (m_CurDesc.eType)
                {
                    case MonterBoardPosType.LRFB:
                        posList = CalcLRFBStage();
                        break;
                    case MonterBoardPosType.Cross:
                        posList = CalcCrossStage();
                        break;
                    case MonterBoardPosType.Round:
                        posList = CalcRoundStage();
                        break;
                    case MonterBoardPosType.square:
                        posList = CalcSquareStage();
                        break;
                    case MonterBoardPosType.triangle:
                        posList = CalcTriangleStage();
                        break;
                    case MonterBoardPosType.DoubleCross:
                        posList = CalcDoubleCrossStage();
                        break;
                    case MonterBoardPosType.Rhombus:
                        posList = CalcRhombusStage();
                        break;
                    case MonterBoardPosType.Arrow:
                        posList = CalcArrowStage();
                        break;
                    case MonterBoardPosType.Eight:
                        posList = CalcEightStage();
                        break;
                    case MonterBoardPosType.TextZ:
                        posList = CalcTextZStage();
                        break;
                    case MonterBoardPosType.One:
                        posList = CalcOneStage();
                        break;
                    case MonterBoardPosType.Eleven:
                        posList = CalcElevenStage();
                        break;
                    case MonterBoardPosType.TextB:
                        posList = CalcTextBStage();
                        break;
                    case MonterBoardPosType.TextD:
                        posList = CalcTextDStage();
                        break;
                    default:
                        posList = CalcLRFBStage();
                        break;
                }

                if (posList != null)
                {
                    // Sorted by z, then by x within a row. OrderBy is stable, so equal coordinates
                    // keep their generator order.
                    posList = posList.OrderBy(p => p.z).ThenBy(p => p.x).ToList();
                }
            }

            return posList;
        }

        List<Vector3> LoadPrefabPos()
        {
            List<Vector3> posList = null;
            // A PosPrefab containing the table's default marker means there is no prefab; null is
            // returned and a generator is used instead.
            if (!m_CurDesc.PosPrefab.Contains(Tools.TableReader.Cfg_DefaultValue))
            {
                GameObject posPrefab = ResourceMgr.LoadMonsterTypePrefab(m_CurDesc.PosPrefab);
                if (posPrefab != null)
                {
                    WayPoint[] wayPoints = posPrefab.GetComponentsInChildren<WayPoint>();
                    if (wayPoints != null && wayPoints.Length > 0)
                    {
                        // Keeps only waypoints whose eState is above WayPoint and no higher than
                        // this stage's PrefabStage, orders them by Group and takes localPosition,
                        // which is relative to each waypoint's own parent.
                        posList = wayPoints.Where(p => p.eState > WayPointType.WayPoint && !(p.eState > m_CurDesc.PrefabStage)).OrderBy(p => p.Group).Select(p => p.transform.localPosition).ToList<Vector3>();
                    }
                }
            }

            return posList;
        }

        /// <summary>
        /// Builds four arms out from an empty centre, each with (TotalNum / 2) / 2 points spaced
        /// DeltaDis apart. Example: TotalNum 10 gives 5 per axis and 2 per arm, 8 positions in all;
        /// TotalNum 9 also gives 8.
        /// </summary>
        List<Vector3> CalcCrossStage()
        {
            List<Vector3> posList = new List<Vector3>();
            Vector3 centerPos = Vector3.zero;
            int nXsideNum = m_CurDesc.TotalNum / 2;
            int nYsideNum = m_CurDesc.TotalNum / 2;
            Vector3 curPos = Vector3.zero;
            for (int i = 0; i < nXsideNum / 2; i++)
            {
                curPos = centerPos + Vector3.left * m_CurDesc.DeltaDis * (i + 1);
                posList.Add(curPos);
            }

            for (int i = 0; i < nXsideNum / 2; i++)
            {
                curPos = centerPos + Vector3.right * m_CurDesc.DeltaDis * (i + 1);
                posList.Add(curPos);
            }

            for (int i = 0; i < nYsideNum / 2; i++)
            {
                curPos = centerPos + Vector3.back * m_CurDesc.DeltaDis * (i + 1);
                posList.Add(curPos);
            }

            for (int i = 0; i < nYsideNum / 2; i++)
            {
                curPos = centerPos + Vector3.forward * m_CurDesc.DeltaDis * (i + 1);
                posList.Add(curPos);
            }

            return posList;
        }

        /// <summary>
        /// Fixed four slots 3 units out along each axis. TotalNum and DeltaDis are ignored.
        /// </summary>
        List<Vector3> CalcLRFBStage()
        {
            List<Vector3>  posList = new List<Vector3>();

            posList.Add(Vector3.left * 3);
            posList.Add(Vector3.right * 3);
            posList.Add(Vector3.forward * 3);
            posList.Add(Vector3.back * 3);

            return posList;
        }

        /// <summary>
        /// A ring of TotalNum points at radius DeltaDis, each in the direction AngleToForward gives
        /// for a yaw of i times 360 / TotalNum. Example: 8 gives steps of 45 degrees. With TotalNum
        /// 0 the loop does not run and the list is empty.
        /// </summary>
        List<Vector3> CalcRoundStage()
        {
            List<Vector3> posList = new List<Vector3>();

            float angle = 360f / m_CurDesc.TotalNum;
            Vector3 curPos = Vector3.zero;
            Vector3 dir = Vector3.forward;
            Vector3 curAngle = new Vector3(0, angle, 0);
            float dis = m_CurDesc.DeltaDis;
            for (int i = 0; i < m_CurDesc.TotalNum; ++i)
            {
                curAngle.y = i * angle;
                dir = Tools.MathTool.AngleToForward(curAngle);
                curPos = Vector3.zero + dir * dis;
                posList.Add(curPos);
            }

            return posList;
        }

        /// <summary>
        /// Four corners on the axes at DeltaDis, forming a square turned 45 degrees, plus evenly
        /// spaced points along each of its four edges. Example: TotalNum 12 with DeltaDis 2 gives
        /// midCount 2, an edge of about 2.83 and a spacing of about 0.94, for 4 + 8 = 12 points.
        /// </summary>
        List<Vector3> CalcSquareStage()
        {
            List<Vector3> posList = new List<Vector3>();

            Vector3 leftRightMid = Vector3.zero;

            Vector3 left = leftRightMid + Vector3.left * m_CurDesc.DeltaDis;
            posList.Add(left);

            Vector3 right = leftRightMid + Vector3.right * m_CurDesc.DeltaDis;
            posList.Add(right);

            Vector3 forward = leftRightMid + Vector3.forward * m_CurDesc.DeltaDis;
            posList.Add(forward);

            Vector3 back = leftRightMid + Vector3.back * m_CurDesc.DeltaDis;
            posList.Add(back);

            // Integer division truncates: TotalNum below 8 gives a midCount of 0 or less, leaving
            // only the corners, and any remainder after dividing by 4 is dropped.
            int midCount = (m_CurDesc.TotalNum - 4) / 4;
            float midDis = Vector3.Distance(left, forward) / (midCount + 1);

            for (int i = 1; i <= midCount; ++i)
            {
                Vector3 leftForward = left + (forward - left).normalized * i * midDis;
                posList.Add(leftForward);

                Vector3 leftBack = left + (back - left).normalized * i * midDis;
                posList.Add(leftBack);

                Vector3 rightForward = right + (forward - right).normalized * i * midDis;
                posList.Add(rightForward);

                Vector3 rightBack = right + (back - right).normalized * i * midDis;
                posList.Add(rightBack);
            }

            return posList;
        }

        /// <summary>
        /// Places the top corner forward and the other two at AngleToForward of yaw -120 and 120,
        /// all at DeltaDis. Each edge then gets (TotalNum - 3) / 3 points spaced by the left-right
        /// length. Example: TotalNum 9 gives 2 per edge and 9 points.
        /// </summary>
        List<Vector3> CalcTriangleStage()
        {
            List<Vector3> posList = new List<Vector3>();
            Vector3 midPos = Vector3.zero;
            Vector3 top = midPos + Vector3.forward * m_CurDesc.DeltaDis;
            posList.Add(top);

            Vector3 left = midPos + Tools.MathTool.AngleToForward(new Vector3(0, -120, 0)) * m_CurDesc.DeltaDis;
            posList.Add(left);

            Vector3 right = midPos + Tools.MathTool.AngleToForward(new Vector3(0, 120, 0)) * m_CurDesc.DeltaDis;
            posList.Add(right);

            int midCount = (m_CurDesc.TotalNum - 3) / 3;
            float midDis = Vector3.Distance(left, right) / (midCount + 1);

            for (int i = 1; i <= midCount; ++i)
            {
                Vector3 leftRight = left + (right - left).normalized * i * midDis;
                posList.Add(leftRight);

                Vector3 leftTop = left + (top - left).normalized * i * midDis;
                posList.Add(leftTop);

                Vector3 rightTop = right + (top - right).normalized * i * midDis;
                posList.Add(rightTop);
            }

            return posList;
        }

        /// <summary>
        /// A centre point plus eight rays: the four axes and AngleToForward at yaw 45, -45, 135 and
        /// -135. Each ray holds (TotalNum - 1) / 8 points spaced DeltaDis apart. Example: 17 gives
        /// 2 per ray and 17 positions.
        /// </summary>
        List<Vector3> CalcDoubleCrossStage()
        {
            List<Vector3> posList = new List<Vector3>();
            Vector3 midPos = Vector3.zero;
            posList.Add(midPos);

            int sideCount = (m_CurDesc.TotalNum - 1) / 8;
            Vector3 curPos;
            Vector3 fwdAngle = new Vector3(0, 45, 0);
            Vector3 spin = new Vector3(0, 135, 0);
            for (int i = 1; i <= sideCount; ++i)
            {
                curPos = midPos + Vector3.forward * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = midPos + Vector3.left * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = midPos + Vector3.right * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = midPos + Vector3.back * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = midPos + Tools.MathTool.AngleToForward(fwdAngle) * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = midPos + Tools.MathTool.AngleToForward(-fwdAngle) * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = midPos + Tools.MathTool.AngleToForward(spin) * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = midPos + Tools.MathTool.AngleToForward(-spin) * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);
            }

            return posList;
        }

        /// <summary>
        /// Built like the square, except the x corners sit at 0.8 and the z corners at 1.2 times
        /// DeltaDis. All four edges have the same length by symmetry, so the one spacing taken from
        /// left to forward fits every edge.
        /// </summary>
        List<Vector3> CalcRhombusStage()
        {
            List<Vector3> posList = new List<Vector3>();
            Vector3 midPos = Vector3.zero;
            Vector3 left = midPos + Vector3.left * m_CurDesc.DeltaDis * 0.8f;
            posList.Add(left);

            Vector3 right = midPos + Vector3.right * m_CurDesc.DeltaDis * 0.8f;
            posList.Add(right);

            Vector3 forward = midPos + Vector3.forward * m_CurDesc.DeltaDis * 1.2f;
            posList.Add(forward);

            Vector3 back = midPos + Vector3.back * m_CurDesc.DeltaDis * 1.2f;
            posList.Add(back);

            int midCount = (m_CurDesc.TotalNum - 4) / 4;
            float midDis = Vector3.Distance(left, forward) / (midCount + 1);

            for (int i = 1; i <= midCount; ++i)
            {
                Vector3 leftForward = left + (forward - left).normalized * i * midDis;
                posList.Add(leftForward);

                Vector3 leftBack = left + (back - left).normalized * i * midDis;
                posList.Add(leftBack);

                Vector3 rightForward = right + (forward - right).normalized * i * midDis;
                posList.Add(rightForward);

                Vector3 rightBack = right + (back - right).normalized * i * midDis;
                posList.Add(rightBack);
            }

            return posList;
        }

        /// <summary>
        /// Makes a line of points along z through the origin at plus and minus i times DeltaDis,
        /// plus two barbs that start at arrowMid, the forward end of that line, at AngleToForward
        /// of yaw 135 and -135. Example: TotalNum 9 gives a sideCount of 2 and 1 + 8 = 9 positions.
        /// </summary>
        List<Vector3> CalcArrowStage()
        {
            List<Vector3> posList = new List<Vector3>();
            Vector3 arrowTop = Vector3.zero;
            posList.Add(arrowTop);

            int sideCount = (m_CurDesc.TotalNum - 1) / 4;
            Vector3 curPos;

            Vector3 arrowMid = arrowTop + Vector3.forward * sideCount * m_CurDesc.DeltaDis;
            Vector3 spin = new Vector3(0, 135, 0);
            for (int i = 1; i <= sideCount; ++i)
            {
                curPos = arrowTop + Vector3.forward * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = arrowTop + Vector3.back * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = arrowMid + Tools.MathTool.AngleToForward(spin) * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = arrowMid + Tools.MathTool.AngleToForward(-spin) * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);
            }

            return posList;
        }

        /// <summary>
        /// A centre point plus two circles of radius DeltaDis centred DeltaDis forward and back, so
        /// both pass through the centre. Each circle gets (TotalNum - 1) / 2 points at a step of
        /// 360 / (count + 1), with the upper one offset by 180 degrees. Example: 9 gives 4 per
        /// circle at 72 degrees, 9 positions.
        /// </summary>
        List<Vector3> CalcEightStage()
        {
            List<Vector3> posList = new List<Vector3>();

            Vector3 mid = Vector3.zero;
            posList.Add(mid);

            int count = (m_CurDesc.TotalNum - 1) / 2;
            float angle = 360f / (count + 1);

            Vector3 upMid = mid + Vector3.forward * m_CurDesc.DeltaDis;
            Vector3 downMid = mid + Vector3.back * m_CurDesc.DeltaDis;
            Vector3 curPos;
            Vector3 curSpin = new Vector3(0, 180, 0);
            for (int i = 1; i <= count; ++i)
            {
                curSpin.y = 180 + (i * angle);
                curPos = upMid + Tools.MathTool.AngleToForward(curSpin) * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curSpin.y = i * angle;
                curPos = downMid + Tools.MathTool.AngleToForward(curSpin) * m_CurDesc.DeltaDis;
                posList.Add(curPos);
            }

            return posList;
        }

        /// <summary>
        /// Puts the ends posA at yaw 30 and posB at yaw 210 at (nFwdNum + 1) / 2 times DeltaDis.
        /// The Vector3 is divided by 2 in float, so nFwdNum 4 gives 2.5 times DeltaDis. Bars run
        /// left from posA and right from posB, and diagonal points go from the centre toward each
        /// end.
        /// </summary>
        List<Vector3> CalcTextZStage()
        {
            List<Vector3> posList = new List<Vector3>();

            Vector3 midPos = Vector3.zero;
            int nFwdNum = m_CurDesc.TotalNum / 3;
            posList.Add(midPos);
            Vector3 posA = midPos + Tools.MathTool.AngleToForward(new Vector3(0, 30, 0)) * (nFwdNum + 1) / 2 * m_CurDesc.DeltaDis;
            posList.Add(posA);
            Vector3 posB = midPos + Tools.MathTool.AngleToForward(new Vector3(0, 210, 0)) * (nFwdNum + 1) / 2 * m_CurDesc.DeltaDis;
            posList.Add(posB);

            // Example: TotalNum 12 gives nFwdNum 4. i from 1 to 3 adds 6 bar points and i from 1
            // to 2 adds 4 diagonal points, so there are 13 positions with the 3 anchors;
            // CreateMonster places one monster per position whatever TotalNum says.
            for (int i = 1; i < nFwdNum; ++i)
            {
                Vector3 curPos = posA + Vector3.left * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = posB + Vector3.right * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                if (i <= nFwdNum / 2)
                {
                    curPos = midPos + (posA - midPos).normalized * i * m_CurDesc.DeltaDis;
                    posList.Add(curPos);

                    curPos = midPos + (posB - midPos).normalized * i * m_CurDesc.DeltaDis;
                    posList.Add(curPos);
                }
            }

            return posList;
        }

        /// <summary>
        /// A centre point plus (TotalNum - 1) / 2 pairs along z spaced DeltaDis apart. Example: 7
        /// gives 3 pairs and 7 positions.
        /// </summary>
        List<Vector3> CalcOneStage()
        {
            List<Vector3> posList = new List<Vector3>();

            Vector3 midPos = Vector3.zero;
            posList.Add(midPos);
            Vector3 curPos;
            for (int i = 1; i <= (m_CurDesc.TotalNum - 1) / 2; ++i)
            {
                curPos = midPos + Vector3.forward * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);
                curPos = midPos + Vector3.back * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);
            }

            return posList;
        }

        /// <summary>
        /// Two columns at x = -0.8 and 0.8, a fixed offset not scaled by DeltaDis, each with
        /// (TotalNum / 2 - 1) / 2 pairs along z. Example: 10 gives 2 pairs per column and 10
        /// positions.
        /// </summary>
        List<Vector3> CalcElevenStage()
        {
            List<Vector3> posList = new List<Vector3>();

            Vector3 midPos = Vector3.zero;

            float midDis = 0.8f;

            Vector3 left = midPos + Vector3.left * midDis;
            posList.Add(left);
            Vector3 right = midPos + Vector3.right * midDis;
            posList.Add(right);

            Vector3 curPos;
            for (int i = 1; i <= (m_CurDesc.TotalNum / 2 - 1) / 2; ++i)
            {
                curPos = left + Vector3.forward * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);
                curPos = left + Vector3.back * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);

                curPos = right + Vector3.forward * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);
                curPos = right + Vector3.back * i * m_CurDesc.DeltaDis;
                posList.Add(curPos);
            }

            return posList;
        }

        /// <summary>
        /// A spine through a centre shifted 0.5 left, plus two semicircles of radius dis around
        /// points dis forward and back. dis uses the integer nSemicircleMonsterNum / 2 and then
        /// divides by 2 in float. Example: 13 gives 4 per semicircle, dis equal to DeltaDis and
        /// 36-degree steps, 1 + 8 + 4 = 13. Below 2 per semicircle, dis is 0 and those points sit
        /// on their centres.
        /// </summary>
        List<Vector3> CalcTextBStage()
        {
            List<Vector3> posList = new List<Vector3>();

            Vector3 centerPos = Vector3.zero + Vector3.left * 0.5f;
            posList.Add(centerPos);
            int nSemicircleMonsterNum = (m_CurDesc.TotalNum - 1) / 3;
            float dis = m_CurDesc.DeltaDis * (nSemicircleMonsterNum / 2) / 2;
            float fArc = 180f / (nSemicircleMonsterNum + 1);
            Vector3 curAngle = new Vector3(0, fArc, 0);

            Vector3 upSemicircle = centerPos + Vector3.forward * dis;
            Vector3 downSemicircle = centerPos + Vector3.back * dis;
            Vector3 curPos;
            for (int i = 1; i <= nSemicircleMonsterNum; ++i)
            {
                curAngle.y = i * fArc;
                curPos = upSemicircle + Tools.MathTool.AngleToForward(curAngle) * dis;
                posList.Add(curPos);

                curPos = downSemicircle + Tools.MathTool.AngleToForward(curAngle) * dis;
                posList.Add(curPos);

                if (i <= nSemicircleMonsterNum / 2)
                {
                    curPos = centerPos + Vector3.forward * i * m_CurDesc.DeltaDis;
                    posList.Add(curPos);

                    curPos = centerPos + Vector3.back * i * m_CurDesc.DeltaDis;
                    posList.Add(curPos);
                }
            }

            return posList;
        }

        /// <summary>
        /// A centre point 1 unit left, an arc of TotalNum / 2 points over 180 degrees at radius
        /// DeltaDis * (nRoundNum - 1) / 2, and spine pairs while i is at most (nRoundNum - 1) / 2.
        /// Example: 10 gives 5 arc points at 30-degree steps with radius 2 times DeltaDis, 1 + 5 +
        /// 4 = 10.
        /// </summary>
        List<Vector3> CalcTextDStage()
        {
            List<Vector3> posList = new List<Vector3>();

            Vector3 centerPos = Vector3.zero + Vector3.left * 1;
            posList.Add(centerPos);

            int nRoundNum = m_CurDesc.TotalNum / 2;
            float angle = 180f / (nRoundNum + 1);
            float dis = m_CurDesc.DeltaDis * (nRoundNum - 1) / 2;
            Vector3 curPos;
            Vector3 curAngle = new Vector3(0, angle, 0);
            for (int i = 1; i <= nRoundNum; ++i)
            {
                curAngle.y = i * angle;
                curPos = centerPos + Tools.MathTool.AngleToForward(curAngle) * dis;
                posList.Add(curPos);

                if (i <= (nRoundNum - 1) / 2)
                {
                    curPos = centerPos + Vector3.forward * i * m_CurDesc.DeltaDis;
                    posList.Add(curPos);

                    curPos = centerPos + Vector3.back * i * m_CurDesc.DeltaDis;
                    posList.Add(curPos);
                }
            }

            return posList;
        }

        bool IsInHardStage
        {
            get
            {
                // Compared in decimal against the configured fraction. Example: 300 of 1000 HP
                // left with HardStageOpenPercent 0.3 gives 0.3 <= 0.3, so the hard stage opens. A
                // board of obstacles alone has no HP and never opens it.
                return (m_TotalHp > 0 && m_CurHp / m_TotalHp <= (decimal)m_CurDesc.HardStageOpenPercent);
            }
        }

        /// <summary>
        /// The hold time is whatever the previous entry set, 0 after Clear, so the first call fires
        /// entry 1 at once. Later entries wait for a TurnDesc's fKeepTime, or for RandDeltaTime
        /// after a 0 entry, and time beyond the hold is dropped.
        /// </summary>
        void SimulateHardStage(float fDeltaTime)
        {
            if (m_fCurHardStageTime < m_fHardStageDeltaTime)
            {
                m_fCurHardStageTime += fDeltaTime;
                return;
            }

            m_fCurHardStageTime = 0;
            ++m_nHardStageIndex;

            DoHardStage();
        }

        void DoHardStage()
        {
            // The 1-based index wraps back to 1 past the end, so the list loops. Example: with 3
            // entries the order runs 1, 2, 3, 1 and so on.
            if (m_nHardStageIndex > m_CurDesc.HardStageList.Count)
            {
                m_nHardStageIndex = 1;
            }

            int stageTurnType = m_CurDesc.HardStageList[m_nHardStageIndex - 1];

            //-3停止，-2急停，0复位为普通形态，其他参数为1,2,3,4来表示难度梯度
            if (stageTurnType < 0)
            {
                // Every negative value takes this same path and clears the flag that Simulate
                // checks before calling anything here, so hard stage steps stop along with the
                // rotation until Clear.
                m_bHardStageEnable = false;
                return;
            }

            if (stageTurnType == 0)
            {
                DoNormalStage();
            }
            else
            {
                // The TurnDesc replaces the start rate, target, ramp time and hold time. Its
                // target is used as given, so its sign sets the direction.
                TurnDesc turnDesc = TableMgr.GetInstance().GetTurnDesc(stageTurnType);
                fCurTurnSpeed = turnDesc.fStartSpeed;
                fMaxTurnSpeed = turnDesc.fMaxSpeed;
                fExtraSpeedTime = turnDesc.fExtraTime;
                m_fHardStageDeltaTime = turnDesc.fKeepTime;
            }
        }

        /// <summary>
        /// Returns to a plain ramp from 0 toward MaxMoveSpeed as stored, without the sign flip
        /// CalcMaxSpeed applies, and the next entry comes after RandDeltaTime.
        /// </summary>
        void DoNormalStage()
        {
            fCurTurnSpeed = 0;
            fMaxTurnSpeed = m_CurDesc.MaxMoveSpeed;
            fExtraSpeedTime = 1;
            m_fHardStageDeltaTime = m_CurDesc.RandDeltaTime;
        }
    }
}
