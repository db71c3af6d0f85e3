/*
 * Sets an effect's volume from its distance to the local player and ignores the volume argument.
 * Volume is full within 15 units and falls to silence at 30; for example, 22.5 units gives 0.5.
 */
using com.main.player;
using UnityEngine;
using com.zalrotor.domain.controllers;

namespace com.main.utils
{
    public class ThunderSoundController : SoundController
    {
        public static ThunderSoundController MEE => (ThunderSoundController)ME;

        public void PlayFx(GameObject obj, AudioClip clip, float volume = 1f)
        {
            volume = Mathf.Clamp01((30 - Vector2.Distance(obj.transform.position, Player.ME.transform.position)) / 15);
            if (volume <= 0) return;
            
            base.PlayFx(clip, volume);
        }
    }
}
