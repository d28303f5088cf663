/*
 * Drives one projectile through a small state machine. InitParams stores its damage, speed, range,
 * start point and direction. Move places it at the start and switches it to Move, and each
 * Simulate call then advances it along that fixed direction until it has gone the maximum
 * distance. OnTriggerEnter damages a non-obstacle Monster and may roll a blast that damages every
 * non-obstacle Monster in range. Entering MoveEnd or HitOther reports to the game rules and sets
 * the dead flag. Init must run before InitParams, because the blast damage reads the descriptor
 * that Init stores.
 */
using System;
using UnityEngine;
namespace Game
{
    public class Bullet : LivingObj
    {
        /// <summary>
        /// Name of the child that holds the visible head. It is also used to ignore triggers from
        /// other bullets, whose collider object names contain it.
        /// </summary>
        const string cfg_BulletName = "BulletHead";

        /// <summary>
        /// Descriptor stored by Init. It supplies the type, blast range and scales, rotation speed
        /// and effect types.
        /// </summary>
        private BulletDesc m_Desc;
        public override ObjType eType
        {
            get
            {
                return m_Desc.eType;
            }
        }

        /// <summary>
        /// Damage that a blast deals to each monster it catches, computed in InitBlastDamage.
        /// </summary>
        private decimal m_nBlastDamage;
        /// <summary>
        /// Compared against the roll in CheckDoBlast. A value of 1 or more makes every qualifying
        /// hit blast.
        /// </summary>
        private float m_fBlastProbability;
        private float m_fSpeed;
        private float m_fMaxDistance;

        /// <summary>
        /// Seconds that the blast effect stays shown.
        /// </summary>
        private float m_fBlastShowTime = 1f;

        /// <summary>
        /// Seconds that the impact mark stays shown.
        /// </summary>
        private float m_fHitShowTime = 2f;

        /// <summary>
        /// SetState ignores a request for the state already held, so each Enter method runs once
        /// per real change.
        /// </summary>
        private BulletState m_eState;

        private Transform m_BulletTrans;

        private Vector3 m_vDir = Vector3.zero;
        private Vector3 m_vStartPos = Vector3.zero;

        public override void Init(object desc, ulong crid)
        {
            base.Init(desc, crid);
            m_Desc = (BulletDesc)desc;

            // The blast damage follows the weapon damage, so InitParams computes it.
            InitBlastProbability();

            // Looks up a direct child by name. Hit points and the blast centre are measured from
            // this child, while movement and range use the root transform.
            m_BulletTrans = transform.Find(cfg_BulletName);
        }

        public override void Simulate(float fDeltaTime)
        {
            base.Simulate(fDeltaTime);
            // Only Move has per-frame work. Blast resolves at once in EnterBlastState, and the end
            // states finish the bullet.
            switch (m_eState)
            {
                case BulletState.Move:
                    SimulateMoveState(fDeltaTime);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Must follow Init, since InitBlastDamage reads m_Desc. Each second the bullet moves Speed
        /// times vDir, and MaxDistance is the straight-line distance from vStartPos.
        /// </summary>
        public void InitParams(
            decimal WeaponDamage,
            float Speed,
            float MaxDistance,
            Vector3 vStartPos,
            Vector3 vDir
            )
        {
            // The inherited damage is set first, so InitBlastDamage adds to the new value and not
            // to the old one.
            m_nDamage = WeaponDamage;
            InitBlastDamage();
            m_vDir = vDir;
            InitSpeed(Speed);
            m_vStartPos = vStartPos;
            m_fMaxDistance = MaxDistance;
        }


        public void SetState(BulletState eState)
        {
            if (m_eState == eState)
            {
                return;
            }
            m_eState = eState;
            switch (m_eState)
            {
                case BulletState.Ready:
                    EnterReadyState();
                    break;
                case BulletState.Move:
                    EnterMoveState();
                    break;
                case BulletState.Blast:
                    EnterBlastState();
                    break;
                case BulletState.MoveEnd:
                    EnterMoveEndState();
                    break;
                case BulletState.HitOther:
                    EnterHitOtherState();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Asks for Ready. EnterReadyState resets the pose and then switches on to Move.
        /// </summary>
        public void Move()
        {
            SetState(BulletState.Ready);
        }

        private void EnterReadyState()
        {
            // Resets to the launch point, so that CheckMoveEnd measures travel from here. The
            // bullet faces along its flight direction.
            m_Trans.position = m_vStartPos;
            m_Trans.forward = m_vDir;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            SetState(BulletState.Move);
        }

        private void EnterMoveState()
        {

        }

        private void EnterBlastState()
        {
            DoBlast();
        }

        private void EnterMoveEndState()
        {
            ReportMoveEnd();
            // LivingObj.onDead only sets the dead flag. Nothing in this class deactivates or
            // releases the object.
            onDead();
        }

        private void EnterHitOtherState()
        {
            ReportHitOther();
            onDead();
        }

        private void SimulateMoveState(float fDeltaTime)
        {
            // The range check runs before moving, so the bullet ends on the frame after it reaches
            // range. It can pass the limit by up to one frame's step.
            if (!CheckMoveEnd())
            {
                DoMove(fDeltaTime);
                DoRotation(fDeltaTime);
            }
            else
            {
                SetState(BulletState.MoveEnd);
            }

        }

        private void SimulateBlastState(float fDeltaTime)
        {

        }

        /// <summary>
        /// 碰撞
        /// </summary>
        /// <param name="other"></param>
        protected override void OnTriggerEnter(Collider other)
        {
            // Triggers are ignored outside Move, so a bullet that has blasted or ended cannot hit
            // again.
            if (m_eState != BulletState.Move)
            {
                return;
            }

            base.OnTriggerEnter(other);

            if (other.gameObject.name.Contains(cfg_BulletName))
            {
                return;
            }

            // The collider may sit on the monster itself or on a direct child of it; see
            // GetMonster.
            Monster monster = GetMonster(other.transform);
            GameObject oHitObj = other.transform.gameObject;
            if (monster != null)
            {
                // A non-obstacle monster takes full damage, and the bullet keeps flying unless the
                // blast roll succeeds. An obstacle, or anything that is not a monster, stops the
                // bullet with HitOther.
                if (monster.eGroup != MonsterGroup.Obstacle)
                {
                    monster.BeAttack(m_nDamage);
                    if (monster.isDead)
                    {
                        // A target that this hit killed gets no impact mark at the end of this
                        // method.
                        oHitObj = null;
                    }
                    if (CheckDoBlast())
                    {
                        SetState(BulletState.Blast);
                    }
                    else
                    {
                        // Nothing in this class lowers m_nDamage, so this branch ends the bullet
                        // only when it was launched with zero or negative damage.
                        if (m_nDamage <= 0)
                        {
                            SetState(BulletState.MoveEnd);
                        }
                    }
                }
                else
                {
                    SetState(BulletState.HitOther);
                }
            }
            else
            {
                SetState(BulletState.HitOther);
            }
                       
            // The mark goes at the collider point nearest the head and faces from that point back
            // toward the head. For example, head (0,0,1) and point (0,0,0) give direction (0,0,1).
            if (oHitObj != null)
            {
                Vector3 vPos = other.ClosestPoint(m_BulletTrans.position);
                CreateMask(vPos, (m_BulletTrans.position - vPos).normalized, oHitObj);
            }
        }



        private void InitBlastDamage()
        {
            // Example: damage 50, nBlastBase 20 and BlastDamageScale 0.5 give 50 + 20 × 1.5 = 80.
            m_nBlastDamage = m_nDamage + ServerDataSystem.GetInstance().Config.nBlastBase * (decimal)(1.0f + m_Desc.BlastDamageScale );
        }

        private void InitBlastProbability()
        {
            // Example: a current probability of 0.1 and a descriptor bonus of 0.5 give 0.1 × 1.5 =
            // 0.15.
            m_fBlastProbability = ServerDataSystem.GetInstance().CurBlastProbability() * (1f + m_Desc.BlastProbability);
        }

        private void InitSpeed(float WeaponSpeed)
        {
            m_fSpeed = WeaponSpeed;
        }

        private void DoBlast()
        {
            // A sphere of radius BlastRange, swept only 0.01 along the head's forward on the
            // Default layer, works as an overlap test. If the monster that was hit directly lies
            // inside it, that monster takes the blast damage as well.
            RaycastHit[] objects = Physics.SphereCastAll(m_BulletTrans.position,
                m_Desc.BlastRange,
                m_BulletTrans.forward,
                0.01f, LayerMask.GetMask("Default")
                );
            if (objects != null && objects.Length > 0)
            {
                foreach (RaycastHit hit in objects)
                {
                    Monster monster = GetMonster(hit.transform);
                    if (monster != null && monster.eGroup != MonsterGroup.Obstacle)
                    {
                        monster.BeAttack(m_nBlastDamage);
                    }
                }
            }
            CreateBlast();
            // A blast always ends the bullet. This nested SetState call runs ReportMoveEnd and
            // onDead before EnterBlastState returns.
            SetState(BulletState.MoveEnd);
        }

        private bool CheckDoBlast()
        {
            // Unity's float Random.Range includes both ends, so the roll lies in [0.001, 1]. A
            // probability of 0 never blasts.
            float fPro = UnityEngine.Random.Range(0.001f, 1f);
            if (fPro <= m_fBlastProbability)
            {
                return true;
            }
            return false;
        }

        private bool CheckMoveEnd()
        {
            // Squared lengths avoid a square root. For example, a max distance of 10 ends the
            // flight once the squared travel reaches 100.
            if ((m_Trans.position - m_vStartPos).sqrMagnitude >= m_fMaxDistance * m_fMaxDistance)
            {
                return true;
            }
            return false;
        }

        private void DoMove(float fDeltaTime)
        {
            m_Trans.position += m_vDir * m_fSpeed * fDeltaTime;
        }

        private void DoRotation(float fDeltaTime)
        {
            // Spins about the local Y axis at this many degrees per second. DoMove follows m_vDir
            // and not forward, so the spin never bends the path.
            if (m_Desc.BulletRotationSpeed != 0)
            {
                m_Trans.Rotate(0f, m_Desc.BulletRotationSpeed * fDeltaTime, 0f);
            }
        }

        private void ReportMoveEnd()
        {
            Game.GameLogicSystem.GetInstance().Rules.ReportMoveEnd();
        }

        private void ReportHitOther()
        {
            Game.GameLogicSystem.GetInstance().Rules.ReportHitOther();
        }

        private void CreateMask(Vector3 vPos,Vector3 vDir,GameObject oHitObj)
        {
            // A zero direction happens when the head sits exactly on the closest point. The mark
            // then faces against the flight direction.
            if (vDir == Vector3.zero)
            {
                vDir = -m_Trans.forward;
            }
            PlayEffect.PlayGameEffect(m_Desc.MaskEffect ,
                vPos, 
                vDir,
                oHitObj,
                m_fHitShowTime);
        }

        private void CreateBlast()
        {
            PlayEffect.PlayGameEffect(m_Desc.BlastEffect,
                m_BulletTrans.position,
                m_BulletTrans.forward,
                null,
                m_fBlastShowTime);
            SoundMgr.GetInstance().Play2DSound(AudioType.BulletBlast, false,1f);
        }

        /// <summary>
        /// Checks only the transform itself and then its direct parent. Deeper ancestors are not
        /// searched.
        /// </summary>
        private Monster GetMonster(Transform trans)
        {
            Monster monster = trans.GetComponent<Monster>();
            if (monster == null && trans.parent != null)
            {
                monster = trans.parent.GetComponent<Monster>();
            }
            return monster;
        }
    }
}
