/*
 * Base class for game objects with health, damage and defence. It holds those values, a dead flag
 * and an id, and its virtual hooks do nothing or return zero until a subclass overrides them. Init
 * clears the dead flag and names the object from its type and id. onDead sets the flag, and
 * onRelease hands the object to ResourceMgr under its type.
 */
using UnityEngine;


namespace Game
{
    public class LivingObj : MonoBehaviour
    {
        protected decimal m_nHP = 100;
        protected decimal m_nDamage = 50;
        protected int m_nDefence = 0;

        public virtual ObjType eType
        {
            get
            {
                return ObjType.Invail;
            }
        }

        public decimal HP
        {
            get
            {
                return m_nHP;
            }
        }
        public decimal Damage
        {
            get { return m_nDamage; }
        }

        public int Defence
        {
            get
            {
                return m_nDefence;
            }
        }

        private bool m_bDead = false;
        public bool isDead
        {
            get
            {
                return m_bDead;
            }
        }

        private ulong m_nCrid = 0;
        public decimal Crid
        {
            get
            {
                return m_nCrid;
            }
        }

        protected Transform m_Trans;
        protected Animator m_Ani;

        protected virtual void Awake()
        {
            // Caches the transform for subclasses. Any override of Awake must call this base
            // method, or m_Trans stays null.
            m_Trans = this.transform;
        }

        public virtual void Init(object desc, ulong crid)
        {
            m_bDead = false;
            m_nCrid = crid;
            // For example, crid 42 gives the type's name followed by "_42".
            gameObject.name = eType.ToString() + "_" + crid;
        }

        public virtual void Simulate(float fDeltaTime)
        {
        }

        /// <summary>
        /// 受伤
        /// </summary>
        /// <param name="nDamage"></param>
        /// <returns>该单位实际受到的伤害</returns>
        public virtual decimal BeAttack(decimal nDamage)
        {
            // The base takes no damage and changes no HP.
            return 0;
        }

        protected virtual void onDead()
        {
            m_bDead = true;
        }

        public virtual void onRelease()
        {
            ResourceMgr.DestroyObj(eType, this.gameObject);
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
        }
    }
}
