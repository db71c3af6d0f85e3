/*
 * Bat with id 1: a melee weapon that swings through a 180 degree arc with Cut over 0.8 of its 1 s
 * rate, dealing 60 damage.
 */
using com.main.utils;
using com.main.weapons.specs;

namespace com.main.weapons.melee
{
    public class Bat : MeleeWeapon
    {
        public override int id => 1;
        
        protected override void Awake()
        {
            base.Awake();
            
            var spec = new MeleeWeaponSpec("Bat", 60, ThunderAssetController.GetSprite("bat"), 1f, "bat", 180, 4f);
            SetWeaponSpec(spec);
        }

        public override void Execute()
        {
            base.Execute();
            Cut();
        }
    }
}
