/*
 * Adds a typed spec to the base weapon. Setting a spec swaps the sprite and rebuilds the trigger
 * collider, and Execute plays one of the spec's sounds.
 */
using com.main.utils;
using com.main.weapons.specs;
using UnityEngine;

namespace com.main.weapons
{
    public abstract class Weapon<T> : BaseWeapon where T : WeaponSpec
    {
        protected T weaponSpecc => (T)weaponSpec;
        
        public virtual void SetWeaponSpec(T weaponSpec)
        {
            this.weaponSpec = weaponSpec;
            mWeaponRenderer.sprite = this.weaponSpec.weaponSprite;
            // The collider is replaced so that the new one builds its outline from the new sprite.
            Destroy(mPolygonCollider2D);
            mPolygonCollider2D = gameObject.AddComponent<PolygonCollider2D>();
            mPolygonCollider2D.isTrigger = true;
        }

        public override void Execute()
        {
            ThunderSoundController.MEE.PlayFx(gameObject, ThunderAssetController.GetRandomAudioClip(weaponSpec.executionAudioName), 1f);
        }
    }
}
