/*
 * Creates and owns the two virtual sticks, one for walking and one for attacking. Both come from
 * the "Joystick" asset parented to the main camera and are stored by type, so other components
 * fetch them through ME instead of searching the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using com.main.components;
using com.main.utils;

namespace com.main.moviment
{
    public class JoystickController : ThunderComponent
    {
        public static JoystickController ME;

        private Dictionary<JoystickType, Joystick> mJoysticks;

        public enum JoystickType
        {
            WALK,

            ATTACK
        }

        /// <summary>
        /// Sets ME first so other objects can find this controller; a main camera must exist,
        /// because both sticks are parented to it.
        /// </summary>
        public void Awake()
        {
            ME = this;
            Joystick walkJoystick = Instantiate(ThunderAssetController.GetGameObject("Joystick"),
                Camera.main.gameObject.transform).AddComponent<Joystick>();
            walkJoystick.Initiate(JoystickType.WALK);
            Joystick attackJoystick = Instantiate(ThunderAssetController.GetGameObject("Joystick"),
                Camera.main.gameObject.transform).AddComponent<Joystick>();
            attackJoystick.Initiate(JoystickType.ATTACK);
            this.mJoysticks = new Dictionary<JoystickType, Joystick>
            {
                {
                    JoystickType.WALK,
                    walkJoystick
                },
                {
                    JoystickType.ATTACK,
                    attackJoystick
                }
            };
        }

        /// <summary>
        /// Both types are added in Awake, so any JoystickType value defined here resolves, but only
        /// after Awake has run.
        /// </summary>
        public Joystick GetJoystickByType(JoystickType type)
        {
            return this.mJoysticks[type];
        }
    }
}
