/*
 * Runs one monster: a timed cycle of idle and wandering around its local origin, an inward and
 * outward bobbing along the line from that origin, random speech bubbles, and damage and death
 * handling. Init must run first, since it loads the monster's table row and the board's bobbing
 * timings that every later call reads. Simulate is the per-frame entry; it dispatches on m_eState
 * and, until death sets Invail, also runs the talk and bobbing timers. BeAttack lowers HP, reports
 * the HP actually removed, and calls onDead once HP reaches zero.
 */
using System;
using UnityEngine;
using Game;
using Tools;

namespace Game
{
    /// <summary>
    /// 怪物控制逻辑
    /// </summary>
    public class Monster : LivingObj
    {
        private const string cfg_AniParamName = "RunType";
        private const string cfg_AniMoveType = "MoveType";
        private const string cfg_TalkTransName = "Talk";

        /// <summary>
        /// Elapsed-time counter shared by the Move and Stop states; each state's Enter method
        /// resets it, so it counts only the current state's time.
        /// </summary>
        private float        m_fMoveCurTime     = 0.0f;
        private float        m_fPingPongTime    = 0.0f;
        private float        m_fPingPongSpeed   = 0.0f;
        /// <summary>
        /// Also shared: it times the rest between bobbing rounds and each bobbing segment, and is
        /// reset between the two uses.
        /// </summary>
        private float        m_fCurPingPongTime = 0.0f;
        private float        m_fPingPongDeltaTime = 0.0f;    // PingPong间隔时间
        private float        m_fTalkCurTime;
        private MonsterState m_eState;
        private MonsterDesc  m_Desc;
        private Transform    m_TalkTrans;
        private UITalk      m_Talk;
        private float        m_fAniFloat;
        private Vector3      m_vCurDir = Vector3.forward;
        /// <summary>
        /// Number of bobbing segments finished in the current round; a value above 3 starts the
        /// rest period.
        /// </summary>
        private int          m_nFwdTimes = 0;
        private bool         m_bPingPongOut = true;

        public override void Init(object desc, ulong crid)
        {
            // m_Desc must be set before base.Init, because base.Init receives eType, and eType
            // reads m_Desc.
            m_Desc = (MonsterDesc)desc;
            m_nHP = m_Desc.HP;
            InitMonsterDefence();
            base.Init(this.eType, crid);
            m_fPingPongTime         = GameLogicSystem.GetInstance().Board.PingPongTime;
            m_fPingPongSpeed        = GameLogicSystem.GetInstance().Board.PingPongSpeed;
            m_fPingPongDeltaTime    = GameLogicSystem.GetInstance().Board.PingPongDeltaTime;
            m_fCurPingPongTime      = 0.0f;
            // Starting above 3 makes the first bobbing round wait one PingPongDeltaTime before it
            // begins.
            m_nFwdTimes             = 4;
            m_bPingPongOut          = true;
            // The animator is fetched before SetState, because entering Stop plays the idle
            // animation on it.
            m_Ani           = GetComponentInChildren<Animator>();
            SetState(MonsterState.Stop);
            m_TalkTrans    = transform.Find(cfg_TalkTransName);
        }

        public override decimal BeAttack(decimal nDamage)
        {
            base.BeAttack(nDamage);
			// Damage below 10 becomes 10, or the remaining HP if that is lower. With HP 25 a hit
			// of 4 counts as 10; with HP 7 it counts as 7.
			decimal nLastDamage = nDamage;
			if( nDamage < 10 || nDamage > nLastDamage )
			{
                nDamage = m_nHP > 10 ? 10 : m_nHP;
			}
			decimal nDamageResult = nDamage;
            // The board is told the damage capped at the HP left, so an overkill hit reports no
            // more than the monster had.
            decimal nDamagePercent = (nDamage >= m_nHP ? m_nHP : nDamage);
            GameLogicSystem.GetInstance().Board.OnHitMonster(nDamagePercent);
            m_nHP -= nDamage;
            if (m_nHP < 0)
            {
                // On overkill the excess is taken back, so the reported damage equals the HP
                // removed. With HP 30 and damage 50, HP becomes -20 and 30 is reported.
                nDamageResult += m_nHP;
            }
		    GameLogicSystem.GetInstance().Rules.ReportDamage(nDamageResult);

            if (m_nHP <= 0)
            {
                SoundMgr.GetInstance().Play2DSound(AudioType.MonsterDead, false, 1.0f);
				onDead();
            }

			GameTool.DoShake();
            // Returns the overkill when dead (20 in the example above) and minus the remaining HP
            // while alive (-15 with 15 HP left).
            return -m_nHP;
        }

        /// <summary>
        /// Hides the object, plays effects, pays the drop coins and marks the monster Invail, which
        /// stops Simulate's state, talk and bobbing work. Any open speech bubble is released before
        /// the base death handling runs.
        /// </summary>
        protected override void onDead()
        {
            gameObject.SetActive(false);
            PlayDeadEffect();
            if (IsHuman)
            {
                PlayHurtEffect();
            }
            GameLogicSystem.GetInstance().Rules.ReportCoin(m_Desc.DropCoin);
            SetState(MonsterState.Invail);
            DisableTalk();
            base.onDead();
        }

        public override void Simulate(float fDeltaTime)
        {
            base.Simulate(fDeltaTime);
            switch (m_eState)
            {
                case MonsterState.Move:
                    SimulateMoveState(fDeltaTime);
                    break;
                case MonsterState.Stop:
                    SimulateStopState(fDeltaTime);
                    break;
            }
            if (m_eState!=MonsterState.Invail)
            {
                SimulateDoTalk(fDeltaTime);
                SimulatePingPong(fDeltaTime);
            }
        }

        public override ObjType eType
        {
            get { return m_Desc.eType; }
        }

        public MonsterGroup eGroup
        {
            get { return m_Desc.MonGroup; }
        }

        private void PlayDeadEffect()
        {
            PlayEffect.PlayGameEffect(m_Desc.eDeadEffect, m_Trans.position, m_Trans.forward, null, 2f);
        }

        private void PlayHurtEffect()
        {
            PlayEffect.PlayGameEffect(m_Desc.eHurtEffect, m_Trans.position, m_Trans.forward, null, 1f);
        }

        private void InitMonsterDefence()
        {
            //等级为1时，就是没有被减伤
            LevelDesc Desc = TableMgr.GetInstance().GetLevelDesc(ServerDataSystem.GetInstance().CurPassLevel() + 1);
            // Defence is the monster's HP times its defence factor times the next level's damage
            // scale, truncated to an int. For example, 200 × 0.1 × 1.5 gives 30.
            m_nDefence = (int)(m_Desc.HP * m_Desc.fDefense * Desc.fLevelAddDamageScale);
        }

        public bool IsHuman
        {
            // Always true, so the animation and hurt-effect branches that test it always run.
            get { return true; }
        }

        public bool IsCanTalk
        {
            // Talking needs a "Talk" child to anchor the bubble and at least one talk ID.
            get { return m_TalkTrans != null && m_Desc.MonsterTalkIDlist != null && m_Desc.MonsterTalkIDlist.Count > 0; }
        }

        /// <summary>
        /// Enter hooks run only on a real change, so setting the current state again does not reset
        /// its timer or retrigger its animation.
        /// </summary>
        public void SetState(MonsterState eState)
        {
            if (m_eState == eState)
            {
                return;
            }
            m_eState = eState;
            switch (m_eState)
            {
                case MonsterState.Move:
                    EnterMoveState();
                    break;
                case MonsterState.Stop:
                    EnterStopState();
                    break;
            }
        }

        private void EnterMoveState()
        {
            m_fMoveCurTime = 0.0f;
            if (OutOfMaxDis())
            {
                // Outside the allowed radius, the monster heads straight back toward the local
                // origin instead of picking a random heading.
                m_vCurDir = (Vector3.zero - m_Trans.localPosition).normalized;
            }
            else
            {
                m_vCurDir.x = UnityEngine.Random.Range(-1.0f, 1.0f);
                m_vCurDir.z = UnityEngine.Random.Range(-1.0f, 1.0f);
                m_vCurDir.y = 0.0f;
            }
            if (IsHuman)
            {
                // The animator's RunType integer picks the move animation from the table's
                // animation type; PlayIdle sets it back to 0.
                int nNum = (int)m_Desc.eAniType;
                m_Ani.SetTrigger(cfg_AniMoveType);
                m_Ani.SetInteger(cfg_AniParamName, nNum);
            }
        }

        private void EnterStopState()
        {
            m_fMoveCurTime = 0.0f;
            if (IsHuman)
            {
                PlayIdle();
            }
        }

        private void SimulateMoveState(float fDeltaTime)
        {
            if (OutOfMaxDis())
            {
                // The heading is checked every frame, so a wander that crosses fMaxDisFromMid
                // turns back toward the origin mid-move.
                m_vCurDir = (Vector3.zero - m_Trans.localPosition).normalized;
            }
            DoMove(fDeltaTime);
            DoRotation(fDeltaTime);
            if (m_fMoveCurTime >= m_Desc.fMoveTime)
            {
                SetState(MonsterState.Stop);
            }
            else
            {
                m_fMoveCurTime += fDeltaTime;
            }
        }

        private void SimulateStopState(float fDeltaTime)
        {
            // A negative move interval keeps the monster idle for good.
            if (m_Desc.fMoveDeltaTime < 0.0f)
            {
                return;
            }
            if (m_fMoveCurTime >= m_Desc.fMoveDeltaTime)
            {
                SetState(MonsterState.Move);
            }
            else
            {
                m_fMoveCurTime += fDeltaTime;
            }
        }

        private void SimulateDoTalk(float fDeltaTime)
        {
            if (!IsCanTalk)
            {
                return;
            }
            // The speech check runs once per fTalkDeltaTime. When no bubble is held, one is
            // created with chance fTalkPercent (0.3 means 30%). When a bubble is held, the
            // reference is dropped, so speaking turns are at least one interval apart.
            if (m_fTalkCurTime < m_Desc.fTalkDeltaTime)
            {
                m_fTalkCurTime += fDeltaTime;
                return;
            }
            else
            {
                m_fTalkCurTime = 0.0f;
                if (m_Talk == null)
                {
                    if (UnityEngine.Random.Range(0.0f, 1.0f) <= m_Desc.fTalkPercent)
                    {
                        CreateTalk();
                    }
                }
                else
                {
                    m_Talk = null;
                }
            }
        }

        private void SimulatePingPong(float fDeltaTime)
        {
            if (m_nFwdTimes > 3) //如果往前的次数大于3,就需要间隔一下
            {
                // The rest between rounds runs even when bobbing is turned off below.
                if (m_fCurPingPongTime < m_fPingPongDeltaTime)
                {
                    m_fCurPingPongTime += fDeltaTime;
                    return;
                }
                else
                {
                    m_nFwdTimes = 0;
                    m_fCurPingPongTime = 0.0f;
                }
            }
            // A zero or negative bobbing time or speed turns bobbing off.
            if (m_fPingPongTime > 0.0f && m_fPingPongSpeed > 0.0f)
            {
                if (m_fCurPingPongTime < m_fPingPongTime)
                {
                    m_fCurPingPongTime += fDeltaTime;
                    DoPingPongMove(fDeltaTime);
                }
                else
                {
                    m_nFwdTimes ++;
                    m_fCurPingPongTime = 0;
                    // The next direction depends on the new count. From count 0 with outward set,
                    // one round runs out, in, in, out, so a steady radial line ends where it
                    // began.
                    m_bPingPongOut = GetPingPongInOut();
                }
            }
        }

        private void DoPingPongMove(float fDeltaTime)
        {
            // The bobbing axis is the line from the local origin through the current position;
            // inward motion reverses it.
            Vector3 vDir = (m_Trans.localPosition - Vector3.zero).normalized;
            if (vDir == Vector3.zero) //正处于出生位置
            {
                return;
            }
            if (!m_bPingPongOut)
            {
                vDir *= -1;
            }
            m_Trans.localPosition += vDir * m_fPingPongSpeed * fDeltaTime;
        }

        private void DoMove(float fDeltaTime)
        {
            if (m_vCurDir == Vector3.zero)
            {
                return;
            }
            float fMoveSpeed = m_Desc.fMoveSpeed;
            // Above 0.5 the animation float speeds movement by a fifth, so a base speed of 5
            // becomes 6 units per second.
            if (m_fAniFloat > 0.5f)
            {
                fMoveSpeed *= 1.2f;
            }
            m_Trans.localPosition += fMoveSpeed * fDeltaTime * m_vCurDir;
        }

        private void DoRotation(float fDeltaTime)
        {
            // Each Euler axis, mapped to ±180, turns toward the heading's angle by at most
            // fRotationSpeed × deltaTime degrees. It snaps to the target once within one step.
            Vector3 vTarget = MathTool.ForwardToAngle(m_vCurDir);
            Vector3 vCurAng = m_Trans.localEulerAngles;
            vTarget = MathTool.Do360To180(vTarget);
            vCurAng = MathTool.Do360To180(vCurAng);
            float fDeltaRotSpeed = fDeltaTime * m_Desc.fRotationSpeed;
            if (Mathf.Abs(vTarget.x - vCurAng.x) <= fDeltaRotSpeed)
            {
                vCurAng.x = vTarget.x;
            }
            else
            {
                vCurAng.x += MathTool.CalcAngleDeltaAround180(vCurAng.x, vTarget.x, fDeltaRotSpeed);
            }
            if (Mathf.Abs(vTarget.y - vCurAng.y) <= fDeltaRotSpeed)
            {
                vCurAng.y = vTarget.y;
            }
            else
            {
                vCurAng.y += MathTool.CalcAngleDeltaAround180(vCurAng.y, vTarget.y, fDeltaRotSpeed);
            }
            if (Mathf.Abs(vTarget.z - vCurAng.z) <= fDeltaRotSpeed)
            {
                vCurAng.z = vTarget.z;
            }
            else
            {
                vCurAng.z += MathTool.CalcAngleDeltaAround180(vCurAng.z, vTarget.z, fDeltaRotSpeed);
            }
            m_Trans.localEulerAngles = vCurAng;
        }


        private void PlayIdle()
        {
            m_Ani.SetTrigger(cfg_AniMoveType);
            m_Ani.SetInteger(cfg_AniParamName, 0);
        }

        private bool OutOfMaxDis()
        {
            return Vector3.Distance(m_Trans.localPosition, Vector3.zero) >= m_Desc.fMaxDisFromMid;
        }

        private bool GetPingPongInOut()
        {
            //next方向 num=0-->true num=1-->false, num=2-->false,num=3-->true
            switch (m_nFwdTimes)
            {
                case 0:
                    return true;
                case 1:
                    return false;
                case 2:
                    return false;
                case 3:
                    return true;
                default:
                    // Counts above 3 turn outward; SimulatePingPong rests before the next segment
                    // starts.
                    return true;
            }
        }

        private void CreateTalk()
        {
            if (m_Desc.MonsterTalkIDlist != null && m_Desc.MonsterTalkIDlist.Count > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so any list index
                // can be picked.
                int nRandIndex = UnityEngine.Random.Range(0, m_Desc.MonsterTalkIDlist.Count);
                WordDesc Desc = TableMgr.GetInstance().GetWordDesc(m_Desc.MonsterTalkIDlist[nRandIndex]);
                // The bubble is anchored on the Talk child and given the same lifetime as the talk
                // interval.
                m_Talk = UITalk.Say(Localization.Get(Desc.Key, true), m_TalkTrans, m_Desc.fTalkDeltaTime);
            }
        }

        private void DisableTalk()
        {
            // Clearing the reference makes later calls do nothing, so a bubble is never released
            // twice.
            if (m_Talk != null)
            {
                m_Talk.Release();
                m_Talk = null;
            }
        }
    }

}
