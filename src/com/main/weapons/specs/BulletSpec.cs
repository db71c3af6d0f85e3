/*
 * Holds fixed bullet settings set once in the constructor: sprite, impulse speed, lifetime in
 * seconds and damage. ToString formats them for logging and reads the sprite's name, so it needs a
 * non-null sprite.
 */
using UnityEngine;

namespace com.main.weapons.specs
{
    public class BulletSpec
    {
        public Sprite bulletSprite { get; private set; }
        public float speed { get; private set; }
        public float timeToDestroy { get; private set; }
        public int damage { get; private set; }

        public BulletSpec(Sprite bulletSprite, float speed, float timeToDestroy, int damage)
        {
            this.bulletSprite = bulletSprite;
            this.speed = speed;
            this.timeToDestroy = timeToDestroy;
            this.damage = damage;
        }

        public override string ToString()
        {
            return $"BULLET: {bulletSprite.name} || speed: {speed} || time: {timeToDestroy} || damage: {damage}";   
        }
    }
}
