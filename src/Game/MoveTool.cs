/*
 * Eases the GameObject's own transform toward a target position and Euler angle, or teleports it
 * there after a timed wait, then runs an optional callback. MoveTo starts a coroutine that raises
 * the move and rotation flags only after its delay. Update then steps position and each Euler axis
 * by a speed-limited amount per frame until all of them reach the target. Waiting runs a separate
 * timer that Update also drives, and the two modes share the target and callback fields.
 */
using System;
using System.Collections;
using Tools;
using UnityEngine;
namespace Game
{
    /// <summary>
    /// 通用的移动工具类
    /// </summary>
	   public class MoveTool : MonoBehaviour
    {
        private bool m_bIsMoving;
        private bool m_bIsRotation;
        private bool m_bIsWaiting;
        private Transform m_CurTrans;
        /// <summary>
        /// Target pose shared by MoveTo and Waiting; calling either one replaces the other's target
        /// and callback.
        /// </summary>
        private Vector3 m_vMovePos;
        private Vector3 m_vMoveAngle;
        private Transform m_Trans;
        private float m_fMoveSpeed = 15.0f;
        private float m_fRotationSpeed = 20.0f;
        private float m_fDelayTime;
        private float m_fCurTime;
        private Action m_CallBack;
        private Vector3 vRotation;


        private void Awake()
        {
            m_Trans = this.transform;
        }

        public void MoveTo(Vector3 vPos, Vector3 vAngle, float MoveSpeed = 15.0f, float RotationSpeed = 20.0f, float fDelayTime = 2.0f, Action CallBack = null)
        {
            m_fMoveSpeed = MoveSpeed;
            m_fRotationSpeed = RotationSpeed;
            m_vMovePos = vPos;
            // The target is taken in the engine's own Euler form (pitch within ±90), the form the
            // rotation is read back in, so that all three axes can meet it.
            m_vMoveAngle = MathTool.Do360To180(Quaternion.Euler(vAngle).eulerAngles);
            m_CallBack = CallBack;
            m_fDelayTime = fDelayTime;
            // Each call starts its own delay coroutine, so calling again before an earlier delay
            // ends leaves that earlier coroutine to raise the flags at its own time.
            StartCoroutine(EnterMoveToState());
        }

        public void Waiting(Vector3 vPos, Vector3 vAngle, float fDelay, Action CallBack = null)
        {
            m_vMovePos = vPos;
            // Unlike MoveTo, the angle is only mapped to ±180 and not converted through a
            // quaternion.
            m_vMoveAngle = MathTool.Do360To180(vAngle);
            m_fDelayTime = fDelay;
            m_fCurTime = 0.0f;
            m_CallBack = CallBack;
            m_bIsWaiting = true;
        }

        private void Update()
        {
            float fDeltaTime = Time.deltaTime;
            // Either flag keeps stepping going, so position and rotation can finish in different
            // frames.
            if (m_bIsMoving || m_bIsRotation)
            {
                SimulateMoveToState(fDeltaTime);
            }
            if (m_bIsWaiting)
            {
                SimulateWaitState(fDeltaTime);
            }
        }

        IEnumerator EnterMoveToState()
        {
            // Nothing moves during the delay; only this coroutine sets the flags that Update
            // checks.
            yield return new WaitForSeconds(m_fDelayTime);
            m_bIsMoving = true;
            m_bIsRotation = true;
        }

        private void SimulateMoveToState(float fDeltaTime)
        {
            DoMove(fDeltaTime);
            DoRotation(fDeltaTime);
            // The callback runs in the frame both flags clear. Update stops calling this method
            // afterward, so it runs once per move.
            if ((!m_bIsMoving) && (!m_bIsRotation) && (m_CallBack != null))
            {
                m_CallBack();
            }
        }

        private void SimulateWaitState(float fDeltaTime)
        {
            if (m_fCurTime >= m_fDelayTime)
            {
                // Waiting teleports straight to the target in world space, whereas MoveTo eases
                // in local space.
                m_Trans.position = m_vMovePos;
                m_Trans.eulerAngles = m_vMoveAngle;
                m_bIsWaiting = false;
                if (m_CallBack != null)
                {
                    m_CallBack();
                }
            }
            else
            {
                m_fCurTime += fDeltaTime;
            }
        }

        private void DoMove(float fDeltaTime)
        {
            if (m_bIsMoving)
            {
                float fSpeed = m_fMoveSpeed * fDeltaTime;
                // A move that would reach or pass the target snaps onto it. At speed 15 and a 0.02
                // s frame, each step is 0.3 units, so within 0.3 units the move ends exactly on
                // the target.
                if (Vector3.Distance(m_Trans.localPosition, m_vMovePos) <= fSpeed)
                {
                    m_Trans.localPosition = m_vMovePos;
                    m_bIsMoving = false;
                }
                else
                {
                    Vector3 vDir = (m_vMovePos - m_Trans.localPosition).normalized;
                    m_Trans.localPosition += vDir * fSpeed;
                }
            }
        }

        private void DoRotation(float fDeltaTime)
        {
            if (m_bIsRotation)
            {
                float fDeltaRotSpeed = fDeltaTime * m_fRotationSpeed;
                int nRotationEndNum = 0;
                vRotation.x = m_Trans.localEulerAngles.x;
                vRotation.y = m_Trans.localEulerAngles.y;
                vRotation.z = m_Trans.localEulerAngles.z;
                // The current angles are mapped to ±180 like the target, so the difference tests
                // below compare values in the same range.
                vRotation = MathTool.Do360To180(vRotation);
                if (Mathf.Abs(m_vMoveAngle.x - vRotation.x) <= fDeltaRotSpeed)
                {
                    vRotation.x = m_vMoveAngle.x;
                    nRotationEndNum++;
                }
                else
                {
                    vRotation.x += MathTool.CalcAngleDeltaAround180(vRotation.x, m_vMoveAngle.x, fDeltaRotSpeed);
                }

                if (Mathf.Abs(m_vMoveAngle.y - vRotation.y) <= fDeltaRotSpeed)
                {
                    vRotation.y = m_vMoveAngle.y;
                    nRotationEndNum++;
                }
                else
                {
                    vRotation.y += MathTool.CalcAngleDeltaAround180(vRotation.y, m_vMoveAngle.y, fDeltaRotSpeed);
                }

                if (Mathf.Abs(m_vMoveAngle.z - vRotation.z) <= fDeltaRotSpeed)
                {
                    vRotation.z = m_vMoveAngle.z;
                    nRotationEndNum++;
                }
                else
                {
                    vRotation.z += MathTool.CalcAngleDeltaAround180(vRotation.z, m_vMoveAngle.z, fDeltaRotSpeed);
                }

                m_Trans.localEulerAngles = vRotation;

                // Rotation ends only when all three axes are within one step in the same frame.
                if (nRotationEndNum >= 3)
                {
                    m_bIsRotation = false;
                }
            }
        }
    }

}
