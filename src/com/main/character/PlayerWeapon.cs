/*
 * Weapon handling for the local player. It aims and fires from the attack joystick and tells the
 * server about attacks, pickups and drops. It also tracks which ownerless weapon the player is
 * touching, so the HUD can offer to collect it.
 */
using System.Collections;
using UnityEngine;
using com.main.player;
using com.main.moviment;
using com.main.components;
using com.main.weapons;
using com.main.dto;
using com.main.engine;

namespace com.main.character {

    public class PlayerWeapon : CharacterWeapon {

        public BaseWeapon weaponToPickUp { get; protected set; }
        float mCooldown;

        public void Update() {
            if (weapon == null || Player.ME.isDead) return;

            Joystick lJoystick = JoystickController.ME.GetJoystickByType(JoystickController.JoystickType.ATTACK);

            // Aiming and the cooldown advance only while the joystick is held away from center.
            if (!lJoystick.IsUsing || lJoystick.Direction == Vector2.zero) return;

            SetWeaponRotation(lJoystick);
            TryAttack(lJoystick.Angle);
        }

        void TryAttack(float direction) {
            // Time builds up only while aiming. With an executeRate of 0.5, the first shot fires
            // after about 0.5 s of held aim and then again every 0.5 s.
            mCooldown += Time.deltaTime;
            if (mCooldown >= weapon.weaponSpec.executeRate) {
                mCooldown = 0;

                EngineController.ME.WriteDto(new PlayerAttacked(direction));
                Attack();
            }
        }

        /// <summary>
        /// The current weapon is dropped first, which sends its drop message. The pickup then
        /// happens 0.1 s later in WaitAndPickup.
        /// </summary>
        public override void PickupWeapon(BaseWeapon weapon) {
            if (this.weapon != null)
                DropWeapon();

            StartCoroutine(WaitAndPickup(weapon));
        }

        IEnumerator WaitAndPickup(BaseWeapon weapon) {
            yield return new WaitForSeconds(0.1f);

            Debug.LogWarning(string.Format("UNIQUE ID: {0} TYPE: {1}", weapon.uniqueId, weapon.id));
            EngineController.ME.WriteDto(new WeaponPickupDrop((short)weapon.uniqueId, (short)(transform.position.x * 100), (short)(transform.position.y * 100), (byte)weapon.id, true));
            YieldWeapon(weapon);
        }

        public override void DropWeapon() {
            if (weapon != null) {
                EngineController.ME.WriteDto(new WeaponPickupDrop((short)weapon.uniqueId, (short)(transform.position.x * 100), (short)(transform.position.y * 100), (byte)weapon.id, false));
            }
            base.DropWeapon();
        }

        public void OnTriggerEnter2D(Collider2D col) {
            if (Player.ME.isDead) return;

            BaseWeapon lWeapon = col.gameObject.GetComponent<BaseWeapon>();

            // Weapons already held by a character are not offered.
            if (lWeapon == null || lWeapon.character != null) return;

            weaponToPickUp = lWeapon;
            GameHud.ME.ShowCollectWeaponButton();
        }
        public void OnTriggerExit2D(Collider2D col) {
            BaseWeapon lWeapon = col.gameObject.GetComponent<BaseWeapon>();

            // Only leaving the current candidate clears it, so exiting another weapon's trigger
            // keeps the button shown.
            if (lWeapon != null && weaponToPickUp == lWeapon) {
                GameHud.ME.HideCollectWeaponButton();
                weaponToPickUp = null;
            }
        }
    }
}
