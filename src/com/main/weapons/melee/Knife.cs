/*
 * Knife with id 2: a quick melee thrust using Stab at a 0.2 s rate, so each leg of the thrust
 * lasts 0.08 s; it deals 30 damage.
 */
using com.main.utils;
using com.main.weapons.specs;

namespace com.main.weapons.melee
{
    public class Knife : MeleeWeapon
    {
        public override int id => 2;
        
        protected override void Awake()
        {
            base.Awake();
            
            var spec = new MeleeWeaponSpec("Knife", 30, ThunderAssetController.GetSprite("knife"), 0.2f, "knife", 120, 4f);
            SetWeaponSpec(spec);
        }

        public override void Execute()
        {
            base.Execute();
            Stab();
        }
    }
}
