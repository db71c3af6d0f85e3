/*
 * Holds the weapon a character carries and places it around the character. YieldWeapon hands a
 * weapon to the owner under the WeaponParent child, DropWeapon lets it go, and Attack forwards to
 * the weapon's Execute. Aiming puts WeaponParent on a circle of radius 2, mirrors it and rotates
 * the weapon to the given angle.
 */
using com.zalrotor.domain.ui.d2;
using com.main.components;
using com.main.dto;
using com.main.engine;
using com.main.moviment;
using com.main.player;
using com.main.utils;
using com.main.weapons;
using UnityEngine;

namespace com.main.character {

    public class CharacterWeapon : ThunderComponent {
        public Character owner { get; private set; }
        public BaseWeapon weapon { get; private set; }
        protected Transform mWeaponParent;

        protected void Awake() {
            mWeaponParent = TransformChildGetComponent<Transform>(transform, "WeaponParent");
            owner = gameObject.GetComponent<Character>();
        }

        /// <summary>
        /// Does nothing at this level. Subclasses decide how a pickup happens.
        /// </summary>
        public virtual void PickupWeapon(BaseWeapon weapon) { }

        public void YieldWeapon(BaseWeapon weapon) {
            weapon.OnCollectWeapon(owner, mWeaponParent);
            this.weapon = weapon;
        }

        public virtual void DropWeapon() {
            // The scale reset runs even with no weapon, which undoes any mirroring left from
            // aiming.
            mWeaponParent.transform.localScale = Vector3.one;
            if (this.weapon != null) {
                this.weapon.OnDropWeapon();
                this.weapon = null;
            }
        }

        public void Attack() {
            if (weapon == null) return;
            weapon.Execute();
        }
        public void ForceAttack(float direction) {
            if (weapon == null) return;
            SetWeaponRotation(direction);
            Attack();
        }

        /// <summary>
        /// Expects a weapon to be held. Aim is frozen while the weapon is attacking.
        /// </summary>
        public void SetWeaponRotation(Joystick joystick) {
            if (weapon.attacking) return;
            weapon.SetWeaponRotation(joystick);
            SetWeaponRotation(joystick.Angle);
        }

        void SetWeaponRotation(float direction) {
            // The angle is in degrees, with 0 pointing up. At 90 the direction is (-1, 0), so the
            // weapon sits 2 units to the left, and any angle below 180 also gets a negative x
            // scale.
            Vector2 mWeaponDirection = new Vector2(-Mathf.Sin(direction * Mathf.Deg2Rad), Mathf.Cos(direction * Mathf.Deg2Rad));

            mWeaponParent.localPosition = mWeaponDirection * 2;
            float positiveScale = Mathf.Abs(weapon.transform.parent.localScale.x);
            weapon.transform.parent.localScale = new Vector3(direction < 180 ? -positiveScale : positiveScale, weapon.transform.parent.localScale.y, weapon.transform.parent.localScale.z);
            weapon.transform.rotation = Quaternion.Euler(0, 0, direction);
        }
    }
}
