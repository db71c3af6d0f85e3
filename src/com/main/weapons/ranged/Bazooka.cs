/*
 * Ranged weapon with id 7 that adds an aiming laser. Awake creates the laser as a hidden child
 * object. When a player picks the weapon up, the attack joystick's begin and end events show and
 * hide the laser, and dropping removes those listeners before the base clears the character. While
 * the joystick is in use, SetWeaponRotation casts a ray along the aim to stretch the laser.
 */
using com.main.character;
using com.main.moviment;
using com.main.utils;
using com.main.weapons.specs;
using UnityEngine;

namespace com.main.weapons.ranged
{
    public class Bazooka : RangedWeapon
    {
        private GameObject mLaser;
        public override int id => 7;

        protected override void Awake()
        {
            base.Awake();
            
            var spec = new RangedWeaponSpec("Bazooka", 0, ThunderAssetController.GetSprite("bazooka"), 0.2f, "bazooka",
                            new BulletSpec(ThunderAssetController.GetSprite("bullet_bazuca"), 20f, 5f, 10));
            SetWeaponSpec(spec);

            mLaser = Instantiate(ThunderAssetController.GetGameObject("Laser"), transform);
            mLaser.transform.localPosition = new Vector3(-1f, 2.75f, 0f);
            mLaser.SetActive(false);
            
            mWeaponRenderer.sortingOrder = -1;
        }

        private void HideLaser()
        {
            mLaser.SetActive(false);
        }

        private void ShowLaser()
        {
            mLaser.SetActive(true);
        }

        public override void OnCollectWeapon(Character character, Transform parent)
        {
            base.OnCollectWeapon(character, parent);
            if (character.isPlayer)
            {
                var joystick = JoystickController.ME.GetJoystickByType(JoystickController.JoystickType.ATTACK);
                joystick.OnJoystickBegin.AddListener(ShowLaser);
                joystick.OnJoystickEnd.AddListener(HideLaser);
            }
        }

        public override void OnDropWeapon()
        {
            // This must run before base.OnDropWeapon, which sets character to null; a weapon
            // already on the ground has no character.
            if (character != null && character.isPlayer)
            {
                var joystick = JoystickController.ME.GetJoystickByType(JoystickController.JoystickType.ATTACK);
                joystick.OnJoystickBegin.RemoveListener(ShowLaser);
                joystick.OnJoystickEnd.RemoveListener(HideLaser);
            }
            base.OnDropWeapon();
        }

        public override void SetWeaponRotation(Joystick joystick)
        {
            base.SetWeaponRotation(joystick);
            if (!joystick.IsUsing) return;
            
            // The ray starts one direction length ahead of the weapon and skips layer 8.
            var raycast = Physics2D.Raycast((Vector2)transform.position + joystick.Direction, joystick.Direction, Mathf.Infinity, ~(1 << 8));
            // The length scale is the hit distance over 9, never below 1. A hit 27 units away
            // gives 3; a miss reports distance 0 and so gives 1.
            mLaser.transform.localScale = new Vector3(1f, Mathf.Max((raycast.distance / 9f), 1f), 1f);
        }
    }
}
