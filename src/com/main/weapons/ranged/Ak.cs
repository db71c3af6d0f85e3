/*
 * AK rifle with id 6, matching its key in WeaponUtils. Awake builds its spec: a 0.2 s rate and
 * bullets of speed 60 that live half a second.
 */
using UnityEngine;
using com.main.utils;
using com.main.weapons.specs;

namespace com.main.weapons.ranged
{
    public class Ak : RangedWeapon
    {
        public override int id => 6;
        
        protected override void Awake()
        {
            base.Awake();
            
            var spec = new RangedWeaponSpec("Ak", 0, ThunderAssetController.GetSprite("ak"), 0.2f, "ak",
                            new BulletSpec(ThunderAssetController.GetSprite("bullet_ak"), 60f, 0.5f, 20));
            SetWeaponSpec(spec);
        }
    }
}
