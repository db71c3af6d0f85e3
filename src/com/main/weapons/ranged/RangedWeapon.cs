/*
 * Shared firing for guns. Execute plays the sound and works out the aim from the weapon's z
 * rotation. It then spawns bullets through Shoot and plays a short recoil tween, keeping attacking
 * true until the tween ends.
 */
using com.main.weapons.bullets;
using com.main.weapons.specs;
using DG.Tweening;
using com.main.utils;
using UnityEngine;

namespace com.main.weapons.ranged
{
    public abstract class RangedWeapon : Weapon<RangedWeaponSpec>
    {
        public override void Execute()
        {
            base.Execute();
            attacking = true;

            var radAngle = transform.rotation.eulerAngles.z * Mathf.Deg2Rad;

            // Rotation 0 points up; a rotation of 90 degrees gives (-1, 0), pointing left.
            var direction = new Vector2(-Mathf.Sin(radAngle), Mathf.Cos(radAngle));

            var initialPosition = (Vector2) transform.localPosition;
            var recoilPosition = initialPosition - ((direction * 2) * ((transform.rotation.eulerAngles.z < 180) ? -1 : 1));

            Shoot(direction);
            
            // Each recoil leg lasts a tenth of executeRate, which is 0.02 s at a rate of 0.2.
            DOTween.Sequence()
                   .Append(transform.DOLocalMove(recoilPosition, weaponSpecc.executeRate * 0.1f))
                   .Append(transform.DOLocalMove(initialPosition, weaponSpecc.executeRate * 0.1f))
                   .OnComplete(() => attacking = false);
        }

        protected virtual void Shoot(Vector2 direction)
        {
            // The bullet is placed at a muzzle offset in local space, then unparented so that it
            // keeps its world pose.
            var bullet = ThunderInstantiator.Instantiate<Bullet>(parent: transform);
            bullet.transform.localPosition = new Vector3(-1.2f, 3, 0);
            bullet.transform.SetParent(null, true);
            bullet.SetDirection(direction);
            bullet.SetOwner(character);
            bullet.SetBulletSpec(weaponSpecc.bulletSpec);
        }
    }
}
