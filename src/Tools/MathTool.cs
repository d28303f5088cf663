/*
 * Angle and vector helpers. They convert between Euler angles and forward vectors, map world
 * points to screen coordinates centred for NGUI, fold angles into [-180,180), and choose the
 * shorter way round between two angles in [-180,180].
 */
using UnityEngine;


namespace Tools
{
    public class MathTool
    {
        static Vector2 ScreenSize = Vector2.zero;
        static public Vector3 AngleToForward(Vector3 EulerAngle)
        {
            Quaternion angle = Quaternion.Euler(EulerAngle);
            // For example, (0,90,0) turns forward into (1,0,0).
            return (angle*Vector3.forward).normalized;
        }
        static public Vector3 ForwardToAngle(Vector3 Forward)
        {
            if (Forward == Vector3.zero)
            {
                return Forward;
            }
            // Results lie in [0,360) with z at 0; for example, forward (1,0,0) gives (0,90,0).
            return Quaternion.LookRotation(Forward).eulerAngles;
        }

        static public Vector3 WorldPosToNGUIPos(Camera camera, Vector3 worldPos)
        {
            // The screen size is cached on the first call only, so later resolution changes are
            // not picked up.
            if (ScreenSize == Vector2.zero)
            {
                ScreenSize = NGUITools.screenSize;
            }
            Vector3 ret = camera.WorldToScreenPoint(worldPos);
            // Moves the origin to the screen centre, so on 1920×1080 the point (960,540) becomes
            // (0,0), and z keeps the camera depth.
            ret.x -= ScreenSize.x * 0.5f;
            ret.y -= ScreenSize.y * 0.5f;
            return ret;
        }

        static public Vector3 RotationAngle(Vector3 vStartDir, Vector3 vEndDir)
        {
            Vector3 vStartAngle = ForwardToAngle(vStartDir);
            Vector3 vEndAngle = ForwardToAngle(vEndDir);
            
            // Each component is a plain difference of [0,360) values, so it lies in (-360,360) and
            // is not wrapped.
            return vEndAngle - vStartAngle;
        }

        static public Vector3 Do360To180(Vector3 vAngle)
        {
            // For example, 270 becomes -90, while values below 180 pass unchanged.
            if (vAngle.x >= 180.0f)
            {
                vAngle.x -= 360.0f;
            }
            if (vAngle.y >= 180.0f)
            {
                vAngle.y -= 360.0f;
            }
            if (vAngle.z >= 180.0f)
            {
                vAngle.z -= 360.0f;
            }

            return vAngle;
        }

        static public float CalcAngleDeltaAround180(float fCurAngle, float fDestAngle, float speed)
        {
            // When both angles share a sign, the direct way is shorter; a product of 0 falls
            // through to the else branch.
            if (fCurAngle * fDestAngle > 0.0f)
            {
                return (fDestAngle >= fCurAngle ?  speed : -speed);
            }
            else
            {
                float fClock = 0.0f;
                // fCounterClock is the way through 0 and fClock the way through ±180; for example,
                // 170 to -170 gives 340 against 20.
                float fCounterClock = Mathf.Abs(fCurAngle) + Mathf.Abs(fDestAngle);
                if (fCurAngle > 0.0f)
                {
                    fClock += (180.0f - fCurAngle);
                }
                else
                {
                    fClock += (180.0f + fCurAngle);
                }

                if (fDestAngle > 0.0f)
                {
                    fClock += (180.0f - fDestAngle);
                }
                else
                {
                    fClock += (180.0f + fDestAngle);
                }

                if (fClock >= fCounterClock)
                {
                    return (fCurAngle > fDestAngle ? -speed : speed);
                }
                // Going through ±180 moves away from 0, so 170 to -170 returns +speed and passes
                // 180.
                return (fCurAngle > 0.0f ? speed : -speed);
            }
        }

        
        static public float CalcAngleDeltaAround180(float fCurAngle, float fDestAngle)
        {
            if (fCurAngle * fDestAngle > 0.0f)
            {
                // Returns the whole signed step rather than a fixed speed.
                return fDestAngle - fCurAngle;
            }
            else
            {
                float fClock = 0.0f;
                float fCounterClock = Mathf.Abs(fCurAngle) + Mathf.Abs(fDestAngle);
                if (fCurAngle > 0.0f)
                {
                    fClock += (180.0f - fCurAngle);
                }
                else
                {
                    fClock += (180.0f + fCurAngle);
                }

                if (fDestAngle > 0.0f)
                {
                    fClock += (180.0f - fDestAngle);
                }
                else
                {
                    fClock += (180.0f + fDestAngle);
                }

                if (fClock >= fCounterClock)
                {
                    return (fCurAngle > fDestAngle ? -fCounterClock : fCounterClock);
                }
                // For example, 170 to -170 returns +20, so cur plus the result (190) can leave
                // [-180,180].
                return (fCurAngle > 0.0f ? fClock : -fClock);
            }
        }
    }
}
