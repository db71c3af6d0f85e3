/*
 * Creates, finds and drives characters by their network pid, and hands weapons to them. The local
 * player is created separately and reached through Player.ME, while every other character is kept
 * in mListCharacters. GetCharacter checks the player first, then the list. Most methods look a
 * character up and return quietly when the pid is unknown, with only a logged warning. Weapons are
 * created and tracked by MapController.
 */
using System;
using System.Collections.Generic;
using com.main;
using com.main.character;
using com.main.dto;
using com.main.moviment;
using com.main.player;
using com.main.utils;
using com.main.weapons;
using DG.Tweening;
using UnityEngine;
using ucss.amf;

namespace com.main.controllers
{
    public class CharacterController
    {
        /// <summary>
        /// Built when the class is first used. The constructor needs Camera.main to have a
        /// CameraMoviment component at that moment.
        /// </summary>
        public static readonly CharacterController ME = new CharacterController();

        private CameraMoviment mCameraMoviment;

        /// <summary>
        /// Holds remote characters only. The local player is never added, so ResetAll leaves it
        /// alone.
        /// </summary>
        private List<Character> mListCharacters = new List<Character>();

        protected CharacterController()
        {
            mCameraMoviment = Camera.main.gameObject.GetComponent<CameraMoviment>();
        }

        public void ResetAll()
        {
            mListCharacters.ForEach(x =>
            {
                // Destroyed Unity objects compare equal to null, so entries already destroyed
                // elsewhere are skipped.
                if (x != null)
                    UnityEngine.Object.Destroy(x.gameObject);
            });

            mListCharacters.Clear();
        }

        public void CreatePlayer(string name, int pid, Vector2 position, int skin, int weapon)
        {
            // The prefab name comes from the skin: skin 2 loads "Character2".
            var player = UnityEngine.Object.Instantiate(ThunderAssetController.GetGameObject("Character" + skin)).AddComponent<Player>();
            player.Initiate(name, pid, position, skin, weapon);

            // Only the local player becomes the camera target.
            mCameraMoviment.SetTarget(player.transform);
        }

        public void CreateCharacter(PlayerStatusInitial playerStatus)
        {
            var character = UnityEngine.Object.Instantiate(ThunderAssetController.GetGameObject("Character" + playerStatus.skin)).AddComponent<Character>();

            mListCharacters.Add(character);

            character.SetupCharacter(playerStatus);
        }

        public void RemoveCharacter(int pid)
        {
            var character = GetCharacter(pid);
            if (character == null) return;

            UnityEngine.Object.Destroy(character.gameObject);
        }

        public void Respawn(int pid, Vector2 position, int weapon, int weaponId)
        {
            var character = GetCharacter(pid);
            if (character == null) return;

            // Respawn runs first, so the new weapon is created at the character's position as it
            // stands after that call.
            character.Respawn(position);
            CreateWeaponForCharacter(pid, weapon, weaponId);
        }

        public void KillCharacter(int pid)
        {
            var character = GetCharacter(pid);
            if (character == null) return;

            character.Die();
        }
        public void MoveCharacter(int pid, Vector2 position, int weaponId)
        {
            var character = GetCharacter(pid);
            if (character == null) return;

            character.characterMoviment.ForceCharacterPosition(position);

            // A weaponId of -1 means there is no weapon to sync, so only the position is applied.
            if (weaponId == -1) return;

            // Swaps weapons only when the held one differs. Holding uniqueId 5 and told 8, it
            // drops 5 and takes weapon 8 from MapController; told 5, nothing changes.
            if (character.characterWeapon != null && (character.characterWeapon.weapon == null || character.characterWeapon.weapon.uniqueId != weaponId))
            {
                character.characterWeapon.DropWeapon();
                InternalCollectWeapon(character, MapController.ME.GetWeaponByUniqueId(weaponId));
            }
        }
        public void AttackCharacter(int pid, float direction)
        {
            var character = GetCharacter(pid);
            if (character == null) return;

            character.characterWeapon.ForceAttack(direction);
        }
        public void CreateWeaponForCharacter(int pid, int weapon, int weaponId)
        {
            var character = GetCharacter(pid);
            if (character == null) return;

            var weaponBlueprint = MapController.ME.CreateWeapon(weapon, character.transform.position, weaponId);

            if (weaponBlueprint == null) return;

            InternalCollectWeapon(character, weaponBlueprint);
        }
        public void CollectWeaponCharacter(int pid, BaseWeapon weapon)
        {
            InternalCollectWeapon(GetCharacter(pid), weapon);
        }
        public void CollectWeaponPlayer(BaseWeapon weapon)
        {
            InternalCollectWeapon(Player.ME, weapon);
        }
        /// <summary>
        /// Every weapon-giving path ends here, and a missing character or weapon is ignored.
        /// </summary>
        private void InternalCollectWeapon(Character character, BaseWeapon weapon)
        {
            if (character == null || weapon == null) return;

            character.characterWeapon.YieldWeapon(weapon);
        }
        public Character GetCharacter(int pid)
        {
            if (Player.ME != null && pid == Player.ME.pid) return Player.ME;

            // FindLast means that if a pid appears twice, the most recently added character is
            // returned.
            var c = mListCharacters.FindLast(x => x.pid == pid);

            if (c == null)
            {
                var pids = "";
                // Builds the warning's list, such as "3, 7, " for pids 3 and 7.
                mListCharacters.ForEach(x => pids += x.pid + ", ");
                Debug.LogWarning($"character with pid {pid} is not present in the list. the list has these pids: {pids}");
            }
            return c;
        }
    }
}
