/*
 * Stick with id 0: a melee thrust with Stab at a 0.3 s rate and stab distance 5, the longest of
 * the melee weapons; it deals 15 damage.
 */
using com.main.utils;
using com.main.weapons.specs;
using UnityEngine;

namespace com.main.weapons.melee
{
    public class Stick : MeleeWeapon
    {
        public override int id => 0;
        
        protected override void Awake()
        {
            base.Awake();

            var spec = new MeleeWeaponSpec("Stick", 15, ThunderAssetController.GetSprite("stick"), 0.3f, "stick", 120, 5f);
            SetWeaponSpec(spec);
        }

        public override void Execute()
        {
            base.Execute();
            Stab();
        }
    }
}
