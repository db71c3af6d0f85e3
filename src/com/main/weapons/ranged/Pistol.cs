/*
 * Pistol with id 4. Awake gives it a 0.2 s rate and bullets of speed 35 that live one second and
 * deal 25 damage.
 */
using UnityEngine;
using com.main.utils;
using com.main.weapons.specs;

namespace com.main.weapons.ranged
{
    public class Pistol : RangedWeapon
    {
        public override int id => 4;
        
        protected override void Awake()
        {
            base.Awake();
            
            var spec = new RangedWeaponSpec("Pistol", 0, ThunderAssetController.GetSprite("pistol"), 0.2f, "pistol",
                            new BulletSpec(ThunderAssetController.GetSprite("bullet"), 35f, 1f, 25));
            SetWeaponSpec(spec);
        }
    }
}
