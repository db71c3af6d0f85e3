/*
 * Pooled projectile moved by physics, with Awake adding a gravity-free rigidbody. The shooter sets
 * direction, owner and spec in that order, because SetBulletSpec applies the impulse along the
 * stored direction and builds a trigger collider from the new sprite. Update counts time from then
 * and releases the bullet at its lifetime, as does entering a collider tagged Obstacle. Release
 * plays the hit sound and clears the spec, timer and owner for reuse.
 */
using com.zalrotor.domain.ui.pooling;
using com.main.character;
using com.main.utils;
using com.main.weapons.specs;
using UnityEngine;

namespace com.main.weapons.bullets
{
    public class Bullet : ZalrotorPoolObject
    {
        private PolygonCollider2D mPolygonCollider2D;
        private Rigidbody2D mRigidbody2D;
        private SpriteRenderer mSpriteRenderer;
        private float mTimer;
        
        public BulletSpec bulletSpec { get; private set; }
        public Character character { get; private set; }
        public Vector2 direction { get; private set; }

        private void Awake()
        {
            mSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            mRigidbody2D = gameObject.AddComponent<Rigidbody2D>();
            mRigidbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            mRigidbody2D.interpolation = RigidbodyInterpolation2D.Interpolate;
            mRigidbody2D.gravityScale = 0f;
        }

        public void SetBulletSpec(BulletSpec bulletSpec)
        {
            this.bulletSpec = bulletSpec;
            mSpriteRenderer.sprite = bulletSpec.bulletSprite;
            // A reused bullet may still carry a collider from its last sprite, so it is replaced.
            if (mPolygonCollider2D != null) Destroy(mPolygonCollider2D);
            mPolygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
            mPolygonCollider2D.isTrigger = true;
            
            mRigidbody2D.velocity = Vector2.zero;
            mRigidbody2D.AddForce(direction * bulletSpec.speed, ForceMode2D.Impulse);
        }

        public void SetOwner(Character character)
        {
            this.character = character;
        }

        public void SetDirection(Vector2 direction)
        {
            this.direction = direction;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, GetAngle(direction)));
        }

        private void Update()
        {
            // A null spec means the bullet is not yet fired or already released, so the timer does
            // not advance.
            if(bulletSpec == null) return;
            
            mTimer += Time.deltaTime;
            if (mTimer >= bulletSpec.timeToDestroy)
            {
                OnRelease();
            }
        }

        public override void OnRelease()
        {
            ThunderSoundController.MEE.PlayFx(gameObject, ThunderAssetController.GetRandomAudioClip("hit"), 1f);
            mTimer = 0f;
            bulletSpec = null;
            character = null;
            base.OnRelease();
        }

        public void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Obstacle") OnRelease();
        }

        /// <summary>
        /// Gives the angle in degrees from the x axis: (0, 1) gives 90, and (1, 0) gives 0.
        /// </summary>
        public static float GetAngle(Vector2 direction)
        {
            return 90 - Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
        }
    }
}
