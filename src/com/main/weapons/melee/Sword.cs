/*
 * Sword with id 3: swings a 100 degree arc with Cut over 0.4 s, which is 0.8 of its 0.5 s rate,
 * and deals 50 damage.
 */
using com.main.utils;
using com.main.weapons.specs;

namespace com.main.weapons.melee
{
    public class Sword : MeleeWeapon
    {
        public override int id => 3;
        
        protected override void Awake()
        {
            base.Awake();
           
            var spec = new MeleeWeaponSpec("Sword", 50, ThunderAssetController.GetSprite("sword"), 0.5f, "sword",100, 4f);
            SetWeaponSpec(spec);
        }

        public override void Execute()
        {
            base.Execute();
            Cut();
        }
    }
}
