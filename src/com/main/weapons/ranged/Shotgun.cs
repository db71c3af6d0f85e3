/*
 * Shotgun with id 5 and a 1 s rate. Each shot fires three bullets: the aimed one plus one at 25
 * degrees to either side.
 */
using UnityEngine;
using com.main.utils;
using com.main.weapons.specs;

namespace com.main.weapons.ranged
{
    public class Shotgun : RangedWeapon
    {
        public override int id => 5;
        
        protected override void Awake()
        {
            base.Awake();
            
            var spec = new RangedWeaponSpec("Shotgun", 0, ThunderAssetController.GetSprite("shotgun"), 1f, "shotgun",
                            new BulletSpec(ThunderAssetController.GetSprite("bullet"), 20f, 2.5f, 30));
            SetWeaponSpec(spec);
        }

        protected override void Shoot(Vector2 direction)
        {
            base.Shoot(direction);

            // Aiming up, (0, 1), is 90 degrees, so the side bullets leave at 115 and 65 degrees.
            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            var leftAngle = (angle + 25) * Mathf.Deg2Rad;
            var rightAngle = (angle - 25) * Mathf.Deg2Rad;
            
            base.Shoot(new Vector2(Mathf.Cos(leftAngle), Mathf.Sin(leftAngle)));
            base.Shoot(new Vector2(Mathf.Cos(rightAngle), Mathf.Sin(rightAngle)));
        }
    }
}
