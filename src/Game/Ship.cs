/*
 * Controls the player ship through four states: Fight (idle and able to fire), Move1st (travel to
 * a point while turning toward the travel heading), Move2nd (turn to the final angle) and Wait
 * (count down). Move and Wait start a sequence and store a callback that runs on re-entering
 * Fight. Simulate is the per-frame entry and dispatches on the current state; during both move
 * states it also banks the child model. ChangeWeapon builds a fan of weapons under the ship, and
 * Fire only fires them in Fight. Init must run first to find the child transforms and add a
 * MoveTool to the camera.
 */
using Tools;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// 玩家飞行器类
    /// </summary>
    public class Ship : LivingObj
    {
        private const string cfg_PosTransName = "Pos/";
        private const string cfg_ModelTransName = "Ship";
        private const string cfg_CameraTransName = "MainCamera";
        private Transform m_FightCameraTrans;
        private Transform m_MoveCameraTrans;
        private Transform m_WeaponTrans;
        private Transform m_ShipTrans;
        private Transform m_CameraTrans;
        private MoveTool m_CameraScript;
        private Camera m_Camera;
        private ShipDesc m_Desc;
        private Action m_MoveCallBack;
        private ShipState m_eState;
        private float m_fCurWaitTime;
        private Vector3 vRotation;
        private List<Weapon> m_Weapon = new List<Weapon>();
        private Vector3 m_vMoveTargetPos = Vector3.zero;
        private Vector3 m_vRotationTargetAngle = Vector3.zero;
        private Vector3 m_vCurRotationAngle = Vector3.zero;
        /// <summary>
        /// Shared by AddSpeedScale and SpeedAddScale, and it multiplies both the move speed and the
        /// rotation speed.
        /// </summary>
        private float m_fAddSpeedScale = 1.0f;
        /// <summary>
        /// Reaching a point and reaching an angle are tracked separately, and Move1st needs both
        /// set before it ends.
        /// </summary>
        private bool m_bShipMoveEnd = true;
        private bool m_bShipRotationEnd = true;
        private float m_fWaitTime = 3.0f;

        public float AddSpeedScale
        {
            get { return m_fAddSpeedScale; }
            set { m_fAddSpeedScale = value; }
        }

        public override ObjType eType
        {
            get { return ObjType.Invail; }
        }

        public override void Init(object desc, ulong crid)
        {
            base.Init(desc, crid);
            m_Desc = (ShipDesc)desc;
            InitPosTrans();
            InitAni();
        }

        public bool Fire()
        {
            bool bReturn = false;
            if (m_Weapon.Count > 0 && m_eState == ShipState.Fight)
            {
                foreach (Weapon weapon in m_Weapon)
                {
                    // The weapon fires before the || test, so every weapon fires even after an
                    // earlier one returned true.
                    bReturn = weapon.Fire() || bReturn;
                }
            }
            return bReturn;
        }

        public void ChangeWeapon(WeaponDesc desc)
        {
            if (m_Weapon.Count > 0)
            {
                foreach (Weapon weapon in m_Weapon)
                {
                    weapon.onRelease();
                }
                m_Weapon.Clear();
            }
            Vector3 vTempWeaponEuler = Vector3.zero;
            Vector3 vWeaponAngle = m_WeaponTrans.eulerAngles;
            Vector3 vShootPosDeltaPos = Vector3.zero;
            float fRightPosOffset = 0.6f;
            // Weapons fan out alternately to each side. With offset 0.6 and angle d, the running
            // totals give x offsets 0, +0.6, -0.6, +1.2, -1.2 and yaw offsets 0, +d, -d, +2d, -2d.
            for (int i = 0; i < desc.OnceShootBulletNum; i++)
            {
                Weapon weapon = ResourceMgr.CreateWeapon(desc);
				weapon.transform.parent = m_Trans;
                weapon.transform.position = m_WeaponTrans.position;
                float fRightPos = i * fRightPosOffset;
                float fAngleDelta = desc.ShootDeltaDegree * i;
                if (i > 0)
                {
                    fAngleDelta *= ((i % 2) > 0) ? 1.0f : -1.0f;
                    fRightPos *= ((i % 2) > 0) ? 1.0f : -1.0f;
                }
                vShootPosDeltaPos.x += fRightPos;
                vTempWeaponEuler.y += fAngleDelta;
                weapon.transform.eulerAngles = vWeaponAngle + vTempWeaponEuler;
                // The offset is added after the weapon is placed at WeaponPos, so it is measured
                // in the ship's local axes from that point.
                weapon.transform.localPosition += vShootPosDeltaPos;
                m_Weapon.Add(weapon);
            }
            m_ShipTrans.gameObject.SetActive(false);
        }

        public void Move(Vector3 vDestPos, Vector3 vTargetAngle, Action CallBack = null)
        {
            if (CallBack != null)
            {
                // A null callback keeps any callback already pending, unlike Wait, which always
                // replaces it.
                m_MoveCallBack = CallBack;
            }
            m_vMoveTargetPos = vDestPos;
            // Taken in the engine's own Euler form, the form DoRotation reads back, as MoveTool does.
            m_vRotationTargetAngle = MathTool.Do360To180(Quaternion.Euler(vTargetAngle).eulerAngles);
            // The first leg turns toward the travel direction; EnterMove2ndState switches to the
            // final angle afterward.
            m_vCurRotationAngle = MathTool.Do360To180(MathTool.ForwardToAngle((vDestPos - m_Trans.position).normalized));
            // The flags are reset here as well, since SetState does nothing when the state is
            // already Move1st.
            m_bShipMoveEnd = false;
            m_bShipRotationEnd = false;
            SetState(ShipState.Move1st);
        }

        public void Wait(float fWaitTime, Action CallBack = null)
        {
            m_fWaitTime = fWaitTime;
            // The callback runs when the countdown reaches Fight.
            m_MoveCallBack = CallBack;
            SetState(ShipState.Wait);
        }

        public override void Simulate(float fDeltaTime)
        {
            switch (m_eState)
            {
                case ShipState.Fight:
                    SimulateFightState(fDeltaTime);
                    break;
                case ShipState.Move1st:
                    SimulateMove1stState(fDeltaTime);
                    SimulateShipTrans(fDeltaTime);
                    break;
                case ShipState.Move2nd:
                    SimulateMove2ndState(fDeltaTime);
                    SimulateShipTrans(fDeltaTime);
                    break;
                case ShipState.Wait:
                    SimulateWaitState(fDeltaTime);
                    break;
            }
            SimulateCamera(fDeltaTime);
        }

        public void SetState(ShipState eState)
        {
            // Enter hooks, including the callback in EnterFightState, run only on a real change of
            // state.
            if (m_eState == eState)
            {
                return;
            }
            m_eState = eState;
            switch (m_eState)
            {
                case ShipState.Fight:
                    EnterFightState();
                    break;
                case ShipState.Move1st:
                    EnterMove1stState();
                    break;
                case ShipState.Move2nd:
                    EnterMove2ndState();
                    break;
                case ShipState.Wait:
                    EnterWaitState();
                    break;
            }
        }

        public void ReleaseWeaponBullet()
        {
            if (m_Weapon.Count > 0)
            {
                foreach (Weapon weapon in m_Weapon)
                {
                    weapon.ReleaseBullet();
                }
            }
		}

		public float SpeedAddScale
        {
            get { return m_fAddSpeedScale; }
			set { m_fAddSpeedScale = value; }
        }

        public Camera ShipCamera
        {
            // Looks up the Camera component on each read instead of returning m_Camera.
            get { return m_CameraTrans.GetComponent<Camera>(); }
        }

        private void EnterFightState()
        {
            PlayIdleAni();
            SoundMgr.GetInstance().StopSound(AudioType.ShipMove);
            MainUI.EnableBlood(false);
            if (m_MoveCallBack != null)
            {
                // The callback is cleared before it runs and after Fight's effects, so it fires once
                // per move or wait and may start the next one.
                Action callBack = m_MoveCallBack;
                m_MoveCallBack = null;
                callBack();
            }
        }

        private void EnterMove1stState()
        {
            MainUI.EnableBlood(false);
            PlayMoveAni();
            m_bShipMoveEnd = false;
            m_bShipRotationEnd = false;
            SoundMgr.GetInstance().Play2DSound(AudioType.ShipMove, true, 0.15f);
            // The camera eases to the CameraMovePos pose after a 2-second delay, at speeds 15 and
            // 20.
            m_CameraScript.MoveTo(m_MoveCameraTrans.localPosition, m_MoveCameraTrans.localEulerAngles, 15.0f, 20.0f, 2.0f);
        }

        private void EnterMove2ndState()
        {
            // The rotation target becomes the final angle, and only rotation is pending in this
            // state.
            m_vCurRotationAngle = m_vRotationTargetAngle;
            m_bShipRotationEnd = false;
        }

        private void EnterWaitState()
        {
            m_fCurWaitTime = 0.0f;
        }

        private void SimulateMove1stState(float fDeltaTime)
        {
            // Sampled before this frame's steps, so the state changes one frame after both move
            // and rotation finish.
            bool bMoveEnd = (m_bShipMoveEnd && m_bShipRotationEnd);
            if (!m_bShipMoveEnd)
            {
                DoMove(fDeltaTime);
            }
            if (!m_bShipRotationEnd)
            {
                DoRotation(fDeltaTime);
            }
            if (bMoveEnd)
            {
                SetState(ShipState.Move2nd);
            }
        }

        private void SimulateMove2ndState(float fDeltaTime)
        {
            // Sampled before the step as well, so Fight is entered one frame after the final angle
            // is reached.
            bool bMoveEnd = (m_bShipRotationEnd);
            if (!m_bShipRotationEnd)
            {
                DoRotation(fDeltaTime);
            }
            if (bMoveEnd)
            {
                SetState(ShipState.Fight);
            }
        }

        private void SimulateFightState(float fDeltaTime)
        {

        }

        private void SimulateWaitState(float fDeltaTime)
        {
            // With a wait time of 0 or less, Fight is entered on the first simulated frame.
            if (m_fCurWaitTime >= m_fWaitTime)
            {
                SetState(ShipState.Fight);
            }
            else
            {
                m_fCurWaitTime += fDeltaTime;
            }
        }

        public void SimulateWeapon(float fDeltaTime)
        {
            if (m_Weapon.Count > 0)
            {
                foreach (Weapon weapon in m_Weapon)
                {
                    weapon.Simulate(fDeltaTime);
                }
            }
        }

        private void SimulateCamera(float fDeltaTime)
        {
            if (m_CameraScript != null)
            {
            }
        }

        private void SimulateShipTrans(float fDeltaTime)
        {
            if (m_ShipTrans != null)
            {
                // The model rolls by the yaw difference between the ship and its heading, clamped
                // to ±30 degrees and negated onto z. A difference of 45 gives a roll of -30. In
                // Move2nd the difference is forced to 0, so the model levels while it turns in
                // place.
                float fDeltaAngle = MathTool.CalcAngleDeltaAround180(MathTool.Do360To180(m_Trans.eulerAngles).y, m_vCurRotationAngle.y);
                if (m_eState == ShipState.Move2nd)
                {
                    fDeltaAngle = 0.0f;
                }
                fDeltaAngle = Mathf.Max(fDeltaAngle, -30.0f);
                fDeltaAngle = Mathf.Min(fDeltaAngle, 30.0f);
                vRotation = m_ShipTrans.localEulerAngles;
                vRotation.z = -fDeltaAngle;
                m_ShipTrans.localEulerAngles = vRotation;
            }
        }

        private void InitPosTrans()
        {
            m_MoveCameraTrans = m_Trans.Find(cfg_PosTransName + "CameraMovePos");
            m_WeaponTrans = m_Trans.Find(cfg_PosTransName + "WeaponPos");
            m_FightCameraTrans = m_Trans.Find(cfg_PosTransName + "CameraFightPos");
            m_ShipTrans = m_Trans.Find(cfg_ModelTransName);
            m_CameraTrans = m_Trans.Find(cfg_CameraTransName);
            // The camera's MoveTool is added if missing, so EnterMove1stState can always call
            // MoveTo on it.
            m_CameraScript = NGUITools.AddMissingComponent<MoveTool>(m_CameraTrans.gameObject);
            m_Camera = m_CameraTrans.GetComponent<Camera>();
        }

        private void InitAni()
        {
            m_Ani = GetComponentInChildren<Animator>();
        }

        private void DoMove(float fDeltaTime)
        {
            if (!m_bShipMoveEnd)
            {
                // Movement is in world space, unlike MoveTool; a step that reaches or passes the
                // target snaps onto it and marks the move done.
                float fSpeed = m_Desc.MoveSpeed * fDeltaTime * AddSpeedScale;
                if (Vector3.Distance(m_Trans.position, m_vMoveTargetPos) <= fSpeed)
                {
                    m_Trans.position = m_vMoveTargetPos;
                    m_bShipMoveEnd = true;
                }
                else
                {
                    Vector3 vDir = (m_vMoveTargetPos - m_Trans.position).normalized;
                    m_Trans.position += vDir * fSpeed;
                }
            }
        }

        private void DoRotation(float fDeltaTime)
        {
            if (!m_bShipRotationEnd)
            {
                // The final turn in Move2nd runs six times faster than the turn while travelling.
                float fDeltaRotSpeed = fDeltaTime * m_Desc.RotationSpeed * AddSpeedScale * (m_eState == ShipState.Move2nd ? 6.0f : 1.0f);
                int nRotationEndNum = 0;
                vRotation.x = m_Trans.eulerAngles.x;
                vRotation.y = m_Trans.eulerAngles.y;
                vRotation.z = m_Trans.eulerAngles.z;
                vRotation = MathTool.Do360To180(vRotation);
                if (Mathf.Abs(m_vCurRotationAngle.x - vRotation.x) <= fDeltaRotSpeed)
                {
                    vRotation.x = m_vCurRotationAngle.x;
                    nRotationEndNum++;
                }
                else
                {
                    vRotation.x += MathTool.CalcAngleDeltaAround180(vRotation.x, m_vCurRotationAngle.x, fDeltaRotSpeed);
                }

                if (Mathf.Abs(m_vCurRotationAngle.y - vRotation.y) <= fDeltaRotSpeed)
                {
                    vRotation.y = m_vCurRotationAngle.y;
                    nRotationEndNum++;
                }
                else
                {
                    vRotation.y += MathTool.CalcAngleDeltaAround180(vRotation.y, m_vCurRotationAngle.y, fDeltaRotSpeed);
                }

                if (Mathf.Abs(m_vCurRotationAngle.z - vRotation.z) <= fDeltaRotSpeed)
                {
                    vRotation.z = m_vCurRotationAngle.z;
                    nRotationEndNum++;
                }
                else
                {
                    vRotation.z += MathTool.CalcAngleDeltaAround180(vRotation.z, m_vCurRotationAngle.z, fDeltaRotSpeed);
                }

                m_Trans.eulerAngles = vRotation;
                // Rotation ends only when all three world Euler axes are within one step in the
                // same frame.
                if (nRotationEndNum >= 3)
                {
                    m_bShipRotationEnd = true;
                }
            }
        }

        private void PlayMoveAni()
        {
            // Both animation helpers skip the animator when the model has none.
            if (m_Ani != null)
            {
                m_Ani.SetBool("Move", true);
            }
        }

        private void PlayIdleAni()
        {
            if (m_Ani != null)
            {
                m_Ani.SetBool("Move", false);
            }
        }
    }

}
