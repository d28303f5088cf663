/*
 * Builds game objects (weapons, monsters, bullets, effects, move boards, UI pieces, ships,
 * treasure) by taking instances from one shared Tools.PrefabPool held by a lazily created
 * singleton. Each object kind has its own prefab folder, and the pool is asked for an instance by
 * ObjType plus that folder. Most Create methods then attach the matching game component with
 * NGUITools.AddMissingComponent and call its Init with a descriptor and an id from a static
 * per-kind counter. DestroyObj hands instances back to the pool under a type key. The Init methods
 * let callers pre-fill the pool before play.
 */
using System;
using UnityEngine;
using Game;

/// <summary>
/// 场景中加载资源管理模块
/// 同一类型武器，怪物，子弹，特效采用同一个模型
/// </summary>
namespace Game
{
    /// <summary>
    /// 资源管理模块
    /// </summary>
    public class ResourceMgr
    {
        /// <summary>
        /// 对象
        /// </summary>
        private static ResourceMgr g_Instance;
        /// <summary>
        /// 武器路径
        /// </summary>
        private static string cfg_WeaponBasePath = "Prefab/Weapon";
        /// <summary>
        /// 怪物路径
        /// </summary>
        private static string cfg_MonsterBasePath = "Prefab/Monster";
        /// <summary>
        /// 板子路径
        /// </summary>
        private static string cfg_MoveBoardBasePath = "Prefab/MoveBoard";
        /// <summary>
        /// 武器开火特效路径
        /// </summary>
        private static string cfg_EffectsBasePath = "Prefab/Effects";
        /// <summary>
        /// UI预设路径
        /// </summary>
        private static string cfg_UIBasePath = "Prefab/UI";
        /// <summary>
        /// Ship基础路径
        /// </summary>
        private static string cfg_ShipBasePath = "Prefab/Ship";
        /// <summary>
        /// 怪物轨迹预设路径
        /// </summary>
        private static string cfg_WayPointPath = "Prefab/WayPoint";
        /// <summary>
        /// 怪物CRID
        /// </summary>
        private static UInt64 g_MonsterCRID = 0;
        /// <summary>
        /// 武器CRID
        /// </summary>
        private static UInt64 g_WeaponCRID = 0;
        /// <summary>
        /// 子弹CRID
        /// </summary>
        private static UInt64 g_BulletCRID = 0;
        /// <summary>
        /// 预设管理容器
        /// </summary>
        private Tools.PrefabPool m_Pool = new Tools.PrefabPool();

        /// <summary>
        /// A public constructor, so code outside GetInstance can still create separate managers,
        /// each with its own pool; the static id counters are shared by all of them.
        /// </summary>
        public ResourceMgr() { }

        /// <summary>
        /// 获取资源管理对象
        /// </summary>
        public static ResourceMgr GetInstance()
        {
            // Created on first use, so every static Create and Init method below works against
            // this one instance and its m_Pool.
            if (g_Instance == null)
            {
                g_Instance = new ResourceMgr();
            }
            return g_Instance;
        }

        /// <summary>
        /// 创建怪物
        /// </summary>
        public static Monster CreateMonster(MonsterDesc desc)
        {
            // The pool is keyed by both the descriptor's type and the monster folder; a null
            // result leaves the method returning null without touching the id counter.
            GameObject instance = GetInstance().m_Pool.GetObject(desc.eType, cfg_MonsterBasePath);
            Monster monster = null;
            if (instance != null)
            {
                // AddMissingComponent reuses a Monster already on a recycled instance instead of
                // adding a second one.
                monster = NGUITools.AddMissingComponent<Monster>(instance);
                // Pre-increment, so the first monster gets id 1, the next 2, and so on for the
                // whole run.
                monster.Init(desc, ++g_MonsterCRID);
            }
            return monster;
        }

        /// <summary>
        /// 创建武器
        /// </summary>
        public static Weapon CreateWeapon(WeaponDesc desc)
        {
            // Weapons and UI weapons draw from the same pool slot (type plus weapon folder); only
            // the layer and animator setup below tell them apart.
            GameObject instance = GetInstance().m_Pool.GetObject(desc.eType, cfg_WeaponBasePath);
            Weapon weapon = null;
            if (instance != null)
            {
                // Init runs before the layer change and animator enable, so Weapon.Init sees the
                // instance before those settings are applied.
                weapon = NGUITools.AddMissingComponent<Weapon>(instance);
                weapon.Init(desc, ++g_WeaponCRID);
                // Puts the whole transform hierarchy on the LivingObj layer, so a recycled
                // instance last used as a UI weapon on Ignore Raycast is switched back.
                GameTool.ChangeLayer(instance.transform, LayerMask.NameToLayer("LivingObj"));

                //设置对应动画脚本启动
                Animator ator = instance.GetComponentInChildren<Animator>();
                // Only the first Animator found in the children is enabled; a prefab without one
                // is accepted as is.
                if( ator != null )
                    ator.enabled = true;
            }
            return weapon;
        }

        /// <summary>
        /// Returns a bare pooled weapon model for display: no Weapon component is added or
        /// initialised, it goes on the Ignore Raycast layer, and its animator is switched off.
        /// </summary>
        public static GameObject CreateUIWeapon(WeaponDesc desc)
        {
            GameObject instance = GetInstance().m_Pool.GetObject(desc.eType, cfg_WeaponBasePath);
            if (instance != null)
            {
                // The layer is reset here because the same pooled instance may have been a
                // gameplay weapon on LivingObj before.
                GameTool.ChangeLayer(instance.transform, LayerMask.NameToLayer("Ignore Raycast"));

                //设置对应动画脚本关闭
                Animator ator = instance.GetComponentInChildren<Animator>();
                if (ator != null)
                    ator.enabled = false;
            }
            return instance;
        }

        /// <summary>
        /// 创建移动平台
        /// </summary>
        public static MonsterMoveBoard CreateMonsterBoard(ObjType eType)
        {            
            // The move board folder is used with the caller's type; a null instance gives a null
            // board.
            GameObject instance = GetInstance().m_Pool.GetObject(eType, cfg_MoveBoardBasePath);
            MonsterMoveBoard board = null;
            if (instance != null)
            {
                board = NGUITools.AddMissingComponent<MonsterMoveBoard>(instance);
            }
            return board;
        }

        /// <summary>
        /// 效果创建
        /// </summary>
        public static GameObject CreateEffect(ObjType eType)
        {
            // Returns the pooled instance with no component added; CreateBullet and Weapon's fire
            // effect both come through here.
            return GetInstance().m_Pool.GetObject(eType, cfg_EffectsBasePath);
        }

        /// <summary>
        /// 子弹创建
        /// </summary>
        public static Bullet CreateBullet(BulletDesc desc)
        {
            // Bullets are loaded from the effects folder by the bullet descriptor's type, not from
            // a folder of their own.
            GameObject instance = CreateEffect(desc.eType);
            Bullet bullet = null;
            if (instance != null)
            {
                //子弹加上Bullet
                bullet = NGUITools.AddMissingComponent<Bullet>(instance);
                // Post-increment, unlike monsters and weapons: the first bullet gets id 0, the
                // second 1.
                bullet.Init(desc, g_BulletCRID++);
            }

            return bullet;
        }

        /// <summary>
        /// 创建UI文字
        /// </summary>
        public static UIBlood CreateUIBlood(ObjType eType)
        {
            // The UI instance is passed straight to AddMissingComponent without a null check.
            GameObject instance = GetInstance().m_Pool.GetObject(eType, cfg_UIBasePath);
            return NGUITools.AddMissingComponent<UIBlood>(instance);
        }

        /// <summary>
        /// 创建对话
        /// </summary>
        public static UITalk CreateUITalk(ObjType eType)
        {
            // Same UI folder as CreateUIBlood; the eType alone picks the prefab.
            GameObject instance = GetInstance().m_Pool.GetObject(eType, cfg_UIBasePath);
            return NGUITools.AddMissingComponent<UITalk>(instance);
        }

        /// <summary>
        /// 创建船
        /// </summary>
        public static Ship CreateShip(ShipDesc desc)
        {
            // Ships come from their own folder; a null instance yields null.
            GameObject instance = GetInstance().m_Pool.GetObject(desc.eType, cfg_ShipBasePath);
            Ship ship = null;
            if (instance != null)
            {
                ship = NGUITools.AddMissingComponent<Ship>(instance);
                // Every ship is initialised with id 0 rather than a counter value.
                ship.Init(desc, 0);
                GameTool.ChangeLayer(instance.transform, LayerMask.NameToLayer("LivingObj"));
            }
            return ship;
        }

        /// <summary>
        /// 创建宝箱
        /// </summary>
        public static GameObject CreateTreasure(Vector3 vPos, Vector3 vDir)
        {
            //宝箱预设用特效类型
            GameObject instance = GetInstance().m_Pool.GetObject(ObjType.baoxiang, cfg_EffectsBasePath);
            if (instance != null)
            {
                // The pooled instance is placed at vPos and turned to face vDir before returning;
                // the baoxiang type is taken from the effects folder.
                instance.transform.position = vPos;
                instance.transform.forward = vDir;
            }

            return instance;
        }

        /// <summary>
        /// 创建轨迹
        /// </summary>
        public static GameObject LoadMonsterTypePrefab(string Name)
        {
            // Loaded straight from Resources on each call, bypassing the pool, from the path
            // Prefab/WayPoint/ followed by Name, e.g. Name "A" gives Prefab/WayPoint/A.
            return Resources.Load<GameObject>(cfg_WayPointPath + "/" + Name);
        }

        /// <summary>
        /// 销毁对象
        /// </summary>
        public static void DestroyObj(ObjType eType, GameObject obj)
        {
            // The eType given here should be the one the object was created with, since the pool
            // files it under that key; Weapon.onRelease, for example, returns its fire effect
            // under eFireEffect.
            GetInstance().m_Pool.RecycleGameObj(eType, obj);
        }

        /// <summary>
        /// 初始化武器
        /// 每个类型初始化几个
        /// </summary>
        public static void InitWeapon(int EachNum)
        {
            // Calls the pool's weapon initialiser once per iteration with the weapon folder;
            // EachNum of 0 or less makes no calls.
            for (int i = 0; i < EachNum; ++i)
            {
                //创建一个模型
                GetInstance().m_Pool.InitWeapon(cfg_WeaponBasePath);
            }
        }

        /// <summary>
        /// 初始化怪物数量
        /// </summary>
        public static void InitMonster(int EachNum)
        {
            // Same loop pattern as InitWeapon, for the monster folder.
            for (int i = 0; i < EachNum; ++i)
            {
                //创建一个模型
                GetInstance().m_Pool.InitMonster(cfg_MonsterBasePath);
            }
        }

        /// <summary>
        /// 初始化特效
        /// </summary>
        public static void InitEffect(int EachNum)
        {
            // Same loop pattern, for the effects folder, which also serves bullets and treasure.
            for (int i = 0; i < EachNum; ++i)
            {
                //创建一个模型
                GetInstance().m_Pool.InitEffect(cfg_EffectsBasePath);
            }
        }

        /// <summary>
        /// 初始化移动器
        /// </summary>
        public static void InitMoveBoard(int EachNum)
        {
            // Same loop pattern, for the move board folder.
            for (int i = 0; i < EachNum; ++i)
            {
                //创建一个模型
                GetInstance().m_Pool.InitMoveBoard(cfg_MoveBoardBasePath);
            }
        }

        /// <summary>
        /// 初始化UI预设体
        /// </summary>
        public static void InitUIPrefab(int EachNum)
        {
            // Same loop pattern, for the UI folder shared by UIBlood and UITalk.
            for (int i = 0; i < EachNum; ++i)
            {
                //创建一个模型
                GetInstance().m_Pool.InitUIPrefab(cfg_UIBasePath);
            }
        }
    }
}
