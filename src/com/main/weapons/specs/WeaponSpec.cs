/*
 * Holds the base stats for all weapons, set only through subclass constructors. executeRate is in
 * seconds and scales the attack tweens, and executionAudioName picks the random clip played on
 * each Execute.
 */
using UnityEngine;

namespace com.main.weapons.specs
{
    public abstract class WeaponSpec
    {
        public string name { get; private set; }
        public int damage { get; private set; }
        public Sprite weaponSprite { get; private set; }
        public float executeRate { get; private set; }
        public string executionAudioName { get; private set; }
        
        protected WeaponSpec(string name, int damage, Sprite weaponSprite, float executeRate, string executionAudioName)
        {
            this.name = name;
            this.damage = damage;
            this.weaponSprite = weaponSprite;
            this.executeRate = executeRate;
            this.executionAudioName = executionAudioName;
        }
    }
}
