/*
 * Provides two melee attack animations, and both keep attacking true until their tween finishes.
 * Stab thrusts the weapon along the attack joystick's direction and back, and Cut rotates it
 * through the spec's arc.
 */
using DG.Tweening;
using com.main.moviment;
using com.main.weapons.specs;
using UnityEngine;

namespace com.main.weapons.melee
{
    public abstract class MeleeWeapon : Weapon<MeleeWeaponSpec>
    {
        public void Stab()
        {
            attacking = true;

            var joystick = JoystickController.ME.GetJoystickByType(JoystickController.JoystickType.ATTACK);
            var initialPosition = (Vector2) transform.localPosition;
            var thrustPosition = initialPosition + joystick.Direction * weaponSpecc.stab;
            // The x offset flips sign depending on which half of the circle the joystick angle
            // falls in.
            thrustPosition.x *= (joystick.Angle < 180) ? -1 : 1;
            
            // Each leg of the thrust takes 0.4 of executeRate.
            DOTween.Sequence()
                .Append(transform.DOLocalMove(thrustPosition, weaponSpecc.executeRate * 0.4f))
                .Append(transform.DOLocalMove(initialPosition, weaponSpecc.executeRate * 0.4f))
                .OnComplete(() => attacking = false);
        }

        public void Cut()
        {
            attacking = true;

            var rotation = transform.rotation.eulerAngles;

            // The swing starts half the arc to one side. With angle 100 and z 30, z becomes -20,
            // and the tween then ends at 80.
            rotation.z += weaponSpecc.angle / 2f * (rotation.z < 180 ? -1 : 1);
            
            transform.rotation = Quaternion.Euler(rotation);
            
            var endRotation = rotation;
            endRotation.z -= weaponSpecc.angle * (rotation.z < 180 ? -1 : 1);

            transform.DORotate(endRotation, weaponSpecc.executeRate * 0.8f)
                .OnComplete(() => attacking = false);
        }
    }
}
