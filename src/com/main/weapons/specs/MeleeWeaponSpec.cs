/*
 * Adds melee stats to the shared spec: angle is the swing arc in degrees used by Cut, and stab is
 * the thrust distance multiplier used by Stab.
 */
using UnityEngine;

namespace com.main.weapons.specs
{
    public class MeleeWeaponSpec : WeaponSpec
    {
        public int angle { get; private set; }
        public float stab { get; private set; }

        public MeleeWeaponSpec(string name, int damage, Sprite weaponSprite, float executeRate, string executionAudioName, int angle, float stab) 
            : base(name, damage, weaponSprite, executeRate, executionAudioName)
        {
            this.angle = angle;
            this.stab = stab;
        }    
    }
}
