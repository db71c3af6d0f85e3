/*
 * Common base for pooled weapons. Awake caches the sprite renderer and polygon collider. The class
 * holds the carrying character, the spec, an attacking flag and a unique id for subclasses to use.
 * Collecting a weapon parents it at the holder's local origin, and dropping it detaches it in
 * world space, clears the holder and disables collision.
 */
using com.zalrotor.domain.ui.pooling;
using com.main.character;
using com.main.moviment;
using com.main.weapons.specs;
using UnityEngine;

namespace com.main.weapons
{
    public abstract class BaseWeapon : ZalrotorPoolObject
    {
        protected SpriteRenderer mWeaponRenderer;
        protected PolygonCollider2D mPolygonCollider2D;

        public abstract int id { get; }
        
        public Character character { get; protected set; }    
        public WeaponSpec weaponSpec { get; protected set; }
        public bool attacking { get; protected set; }
        
        public int uniqueId { get; protected set; }
        
        protected virtual void Awake()
        {
            mPolygonCollider2D = gameObject.GetComponent<PolygonCollider2D>();
            mWeaponRenderer = gameObject.GetComponent<SpriteRenderer>();
        }

        public void SetUniqueId(int uniqueId)
        {
            this.uniqueId = uniqueId;
        }

        /// <summary>
        /// Only the position is reset to the parent's origin; local rotation and scale stay as they
        /// were.
        /// </summary>
        public virtual void OnCollectWeapon(Character character, Transform parent)
        {
            this.character = character;
            transform.SetParent(parent);
            transform.localPosition = Vector3.zero;
        }

        public virtual void OnDropWeapon()
        {
            transform.SetParent(null, true);
            character = null;
            DeactivateCollision();
            // Collision comes back one second after the drop through Invoke, which looks the
            // method up by its name.
            Invoke(nameof(ActivateCollision), 1);
        }

        public abstract void Execute();

        /// <summary>
        /// The default does nothing; Bazooka overrides it to size its laser.
        /// </summary>
        public virtual void SetWeaponRotation(Joystick joystick) { }

        public virtual void DeactivateCollision()
        {
            mPolygonCollider2D.enabled = false;
        }

        public virtual void ActivateCollision()
        {
            mPolygonCollider2D.enabled = true;
        }
    }
}
