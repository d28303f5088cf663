/*
 * Runs one weapon as a four-state machine: Ready, Fire, Reload and Empty. Fire() starts a shot,
 * which plays the fire sound, shows the muzzle effect and spawns bullets from the pool. Simulate
 * times the effect before moving to Reload, then waits until the competition rules report all
 * bullets arrived, and returns to Ready or goes to Empty. Simulate also ticks every live bullet
 * and releases dead ones. Weapon ID 1 has effectively unlimited ammo and never reports use. Every
 * other weapon reports bullets used and, when emptied, asks the rules for a new weapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


/// <summary>
/// 武器类
/// 具有火焰子弹动作状态管理功能
/// </summary>
namespace Game
{
    /// <summary>
    /// 武器类
    /// </summary>
    public class Weapon : LivingObj
    {
        //通用的武器描述
        private WeaponDesc m_Desc;
        //武器状态机
        private WeaponState m_eState;
        //开火特效
        private GameObject m_FireEffect;
        //开火的位置
        private Transform m_FireTrans;
        //完成一次开火前，播放的时间
        private float m_fCurFirePlayTime;
        //一次开火前，播放的最大时间
        private float m_fFirePlayTime = 0.5f;
        //所有弹药的描述
        private BulletDesc m_BulletDesc;
        //当前弹药数量
        private int m_nCurBulletNum;
        //子弹表
        private List<Bullet> m_BulletList = new List<Bullet>();
        //即将删除的子弹表
        private List<Bullet> m_RemoveList = new List<Bullet>();
        //比赛规则引用
        private Competition m_Rules;

        /// <summary>
        /// Init must run before Simulate or Fire, since it loads the bullet descriptor, ammo and
        /// rules reference used there. InitFirePos has to come before InitFireEffect because the
        /// effect is parented to and placed at m_FireTrans.
        /// </summary>
        public override void Init(System.Object desc, UInt64 crid)
        { 
            // The base class is set up first; the fields after it (m_nDamage, m_Ani) belong to
            // LivingObj and are filled here.
            base.Init(desc, crid);
            //武器
            m_Desc = (WeaponDesc)desc;
            //子弹
            m_BulletDesc = TableMgr.GetInstance().GetBulletDesc(m_Desc.nBulletID);
            //初始化武器伤害值
            InitDamage();
            //初始化开火的效果位置
            InitFirePos();
            //初始化开火的效果
            InitFireEffect();
            //初始化子弹的数量
            InitBulletNum();
            //清空子弹表格
            m_BulletList.Clear();
            //清空即将删除的子弹表格
            m_RemoveList.Clear();
            //初始化动画播放器
            m_Ani = GetComponent<Animator>();
            //获得比赛规则引用
            m_Rules = GameLogicSystem.GetInstance().Rules;
            //设置初始状态
            SetState(WeaponState.Ready);
        }

        /// <summary>
        /// The type comes from the descriptor, so it is only valid after Init has stored m_Desc.
        /// </summary>
        public override ObjType eType
        {
            get
            {
                return m_Desc.eType;
            }
        }

        /// <summary>
        /// States are advanced first, then bullets, so bullets fired during this frame's state step
        /// are also simulated in the same frame.
        /// </summary>
        public override void Simulate(float fDeltaTime)
        {
            //调用父类方法
            base.Simulate(fDeltaTime);
            //状态机模拟
            switch (m_eState)
            {
                // Counts the muzzle effect's display time and moves to Reload once it has run out.
                case WeaponState.Fire:  /**< 开火状态 */
                    SimulateFireState(fDeltaTime);
                    break;
                // Waits for all bullets to arrive before deciding between Ready and Empty.
                case WeaponState.Reload:/**< 装弹状态 */
                    SimulateReloadState(fDeltaTime);
                    break;
            }

            //子弹模拟
            if (m_BulletList.Count > 0)
            {
                // Dead bullets are only collected here, because removing from m_BulletList inside
                // its own foreach would throw.
                foreach (Bullet bullet in m_BulletList)
                {
                    bullet.Simulate(fDeltaTime);
                    if (bullet.isDead)
                    {
                        m_RemoveList.Add(bullet);
                    }
                }
            }
            //处理子弹销毁
            if (m_RemoveList.Count > 0)
            {
                // Each dead bullet is released and then dropped from the live list, after which
                // the collection list is emptied for the next frame.
                foreach (Bullet bullet in m_RemoveList)
                {
                    bullet.onRelease();
                    m_BulletList.Remove(bullet);
                }
                m_RemoveList.Clear();
            }
        }

        /// <summary>
        /// Runs the base release first, then returns the fire effect to the pool and releases every
        /// live bullet.
        /// </summary>
        public override void onRelease()
        {
            base.onRelease();
            //释放效果
            if (m_FireEffect != null)
            {
                // Returned under eFireEffect, the same type InitFireEffect used with CreateEffect,
                // so the pool files it in the right slot.
                ResourceMgr.DestroyObj(m_Desc.eFireEffect, m_FireEffect);
            }
            //释放子弹
            ReleaseBullet();
        }

        /// <summary>
        /// 设置准备状态
        /// </summary>
        private void EnterReadyState()
        {
            // The weapon is shown in Ready only while a move board exists and reports IsTurning;
            // otherwise it stays hidden.
            MonsterMoveBoard board = GameLogicSystem.GetInstance().Board;
            gameObject.SetActive(board != null && board.IsTurning);
        }

        /// <summary>
        /// 武器开火
        /// </summary>
        private void EnterFireState()
        {
            //播放开火声音
            SoundMgr.GetInstance().Play2DSound(m_Desc.eFireSound);
            //开火子弹
            DoFire();
        }

        /// <summary>
        /// 进入装弹状态
        /// </summary>
        private void EnterReloadState()
        {
            //隐藏模型
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 进入武器没子弹了
        /// </summary>
        private void EnterEmptyState()
        {
            // Weapon ID 1 never runs out, so only other weapons report that they need replacing.
            if (m_Desc.ID != 1)
            {
                GameLogicSystem.GetInstance().Rules.ReportNeedInitWeapon(m_Desc.ID);
            }
        }

        /// <summary>
        /// 模拟开火状态
        /// </summary>
        private void SimulateFireState(float fDeltaTime)
        {
            // With no fire effect there is nothing to time, so the weapon moves straight to
            // Reload.
            if (m_FireEffect != null)
            {
                if (m_FireEffect.activeSelf)
                {
                    // With the default m_fFirePlayTime of 0.5 and frames of 0.2 seconds, the time
                    // goes 0.2, 0.4, 0.6, and on the fourth frame the effect is hidden and Reload
                    // begins.
                    if (m_fCurFirePlayTime < m_fFirePlayTime)
                    {
                        m_fCurFirePlayTime += fDeltaTime;
                    }
                    else
                    {
                        // The effect is hidden before the state change, because EnterReloadState
                        // then deactivates the whole weapon.
                        m_FireEffect.SetActive(false);
                        SetState(WeaponState.Reload);
                    }
                }
            }
            else
            {
                // Fire goes straight to Reload in the same frame when no effect exists.
                SetState(WeaponState.Reload);
            }
        }

        /// <summary>
        /// 模拟装弹状态
        /// </summary>
        private void SimulateReloadState(float fDeltaTime)
        {
            //检测所有子弹都已到达
            if (m_Rules.AllBulletArrive)
            {
                // Ammo is checked only after every bullet has arrived, so the weapon cannot go
                // Ready while earlier shots are still in flight.
                if (m_nCurBulletNum > 0)
                {
                    SetState(WeaponState.Ready);
                }
                else
                {
                    SetState(WeaponState.Empty);
                }
            }
        }

        /// <summary>
        /// 武器开火管理
        /// </summary>
        public bool Fire()
        {
            // Returns true only when a shot starts from a non-Fire state with ammo left.
            bool ret = true;
            //正在开火
            if (m_eState == WeaponState.Fire)
            {
                // While already firing the call still reaches SetState(Fire) below, which does
                // nothing for an unchanged state, so the running shot is not restarted.
                ret = false;
            }            
            //武器打空
            if (m_nCurBulletNum > 0)
            {
                // Entering Fire immediately plays the sound and spawns bullets through
                // EnterFireState.
                SetState(WeaponState.Fire);
            }
            else
            {
                SetState(WeaponState.Empty);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// 进入武器状态
        /// </summary>
        private void SetState(WeaponState eState)
        {
            // Repeating the current state is ignored, so Enter handlers run only on a real change.
            if (m_eState == eState)
            {
                return;
            }

            m_eState = eState;
            switch (m_eState)
            {
                case WeaponState.Empty:
                    EnterEmptyState();
                    break;
                case WeaponState.Fire:
                    EnterFireState();
                    break;
                case WeaponState.Ready:
                    EnterReadyState();
                    break;
                case WeaponState.Reload:
                    EnterReloadState();
                    break;
            }
        }

        /// <summary>
        /// 初始化武器伤害值
        /// </summary>
        private void InitDamage()
        {
            // Damage is the server's current damage scaled by one plus DamageScale; e.g. CurDamage
            // 100 and DamageScale 0.5 give 150. The float sum is cast to decimal before
            // multiplying.
            m_nDamage = ServerDataSystem.GetInstance().CurDamage() * (decimal)(1.0f + m_Desc.DamageScale);
        }

        /// <summary>
        /// 初始化子弹数量
        /// </summary>
        private void InitBulletNum()
        {
            // ID 1 gets 999999 bullets, and CreateBullet never subtracts from it.
            if (m_Desc.ID == 1)
            {
                m_nCurBulletNum = 999999;
            }
            else
            {
                // Other weapons take their ammo count from the server data for this weapon ID.
                m_nCurBulletNum = ServerDataSystem.GetInstance().WeaponBulletNum(m_Desc.ID);
            }            
        }

        /// <summary>
        /// 初始化开火的位置
        /// </summary>
        private void InitFirePos()
        {
            // Looks for a direct child named Fire; bullets and the fire effect are both placed at
            // this transform.
            m_FireTrans = transform.Find("Fire");            
        }

        /// <summary>
        /// 初始化开火的效果
        /// </summary>
        private void InitFireEffect()
        {
            // ObjType.Invail marks a weapon with no fire effect, leaving m_FireEffect null.
            if (m_Desc.eFireEffect != ObjType.Invail)
            {
                m_FireEffect = ResourceMgr.CreateEffect(m_Desc.eFireEffect);
                // Parented to the fire point so it follows the weapon, then aligned with it and
                // hidden until a shot.
                m_FireEffect.transform.parent = m_FireTrans;
                m_FireEffect.transform.forward = m_FireTrans.forward;
                m_FireEffect.transform.position = m_FireTrans.position;
                m_FireEffect.SetActive(false);
            }
        }

        /// <summary>
        /// 创建子弹
        /// </summary>
        private void CreateBullet()
        {
            //每次最多创建一颗，不超过当前剩余数量
            int nNum = 1;
            // Caps the shot at the ammo left; with 0 ammo nNum becomes 0 and no bullet is spawned.
            if (nNum > m_nCurBulletNum)
            {
                nNum = m_nCurBulletNum;
            }
            //扣除消耗的子弹数量
            if (m_Desc.ID != 1)
            {
                // Ammo is only deducted and reported for weapons other than ID 1.
                m_nCurBulletNum -= nNum;
                GameLogicSystem.GetInstance().Rules.ReportUseBullet(m_Desc.ID, nNum);
            }

            //存放子弹方向的列表            
            List<Vector3> list = new List<Vector3>();
            //原始方向
            list.Add(m_Trans.forward);

            //有分裂子弹的情况
            if (nNum > 1)
            {
                //X轴为正右手方向
                //Y轴为正上方向
                //Z轴为正前方方向
                Vector3 vForward = Vector3.zero;
                for (int i = 2; i <= nNum; ++i)
                {
                    vForward.y = (i / 2) * m_Desc.ShootDeltaDegree;

                    if (i % 2 != 0)
                    {
                        vForward.y *= -1.0f;
                    }
                }
            }

            // Each bullet comes from the pool through ResourceMgr.CreateBullet, is given damage,
            // speed, range, the fire point position and its direction, then starts moving and is
            // tracked in m_BulletList so Simulate can tick it.
            for (int i = 0; i < nNum; ++i)
            {
                Bullet bullet = ResourceMgr.CreateBullet(m_BulletDesc);
                if (bullet != null)
                {
                    bullet.InitParams(m_nDamage,
                        m_Desc.ShootSpeed,
                        m_Desc.MaxDistance,
                        m_FireTrans.position,
                        list[i]);
                    //设置子弹的坐标，在开火位置上
                    bullet.transform.position = m_FireTrans.position;
                    //让子弹飞起来
                    bullet.Move();
                    //记录子弹对象                    
                    m_BulletList.Add(bullet);
                }
            }

            //检测子弹创建
            if (m_nCurBulletNum <= 0)
            {
                SetState(WeaponState.Empty);
            }
        }

        /// <summary>
        /// 销毁所有子弹
        /// </summary>
        public void ReleaseBullet()
        {
            // Releases every live bullet and empties the list; onRelease also calls this when the
            // weapon is returned.
            if (m_BulletList.Count > 0)
            {
                foreach (Bullet bullet in m_BulletList)
                {
                    bullet.onRelease();
                }
                m_BulletList.Clear();
            }
        }

        /// <summary>
        /// 播放开火特效
        /// </summary>
        private void PlayFireEffect()
        {
            //播放动画
            if (m_Ani != null)
            {
                // Sets the Fire trigger on the animator found during Init, then plays the fire
                // sound.
                m_Ani.SetTrigger("Fire");
            }
            //播放声音
            SoundMgr.GetInstance().Play2DSound(m_Desc.eFireSound);
        }

        /// <summary>
        /// 等待动作播放完成后，延时创建子弹，激活特效
        /// </summary>
        private IEnumerator DelayDoFire(float fDeltaTime)
        {
            //等待动作播放完成
            yield return new WaitForSeconds(fDeltaTime);
            //播放特效
            if (m_FireEffect != null)
            {
                // After the wait it does the same as DoFire: shows the effect, resets the effect
                // timer and spawns bullets.
                m_FireEffect.SetActive(true);
            }
            //重置当前开火时间
            m_fCurFirePlayTime = 0.0f;
            //创建子弹
            CreateBullet();
        }

        /// <summary>
        /// 开火(没有动作文件，动作事件所以直接处理)
        /// </summary>
        private void DoFire()
        {
            //播放特效
            if (m_FireEffect != null)
            {
                // The effect timer is reset here so SimulateFireState counts the new shot from
                // zero.
                m_FireEffect.SetActive(true);
            }
            //重置当前开火时间
            m_fCurFirePlayTime = 0.0f;
            //创建子弹
            CreateBullet();
        }
    }
}
