/*
 * Adds the bullet settings to the ranged spec; each shot hands them to every bullet it spawns.
 */
using UnityEngine;

namespace com.main.weapons.specs
{
    public class RangedWeaponSpec : WeaponSpec
    {
        public BulletSpec bulletSpec;

        public RangedWeaponSpec(string name, int damage, Sprite weaponSprite, float executeRate, string executionAudioName, BulletSpec bulletSpec) 
            : base(name, damage, weaponSprite, executeRate, executionAudioName)
        {
            this.bulletSpec = bulletSpec;
        }
    }
}
