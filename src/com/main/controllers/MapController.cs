/*
 * Owns the current map object and every weapon spawned on it, each identified by a unique id given
 * by the caller. CreateWeapon registers weapons so GetWeaponByUniqueId and RepositionWeapon can
 * find them later. ResetAll destroys both the weapons and the map.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using com.main.weapons;
using com.main.utils;
using System;
using com.main.components;

namespace com.main.controllers
{
    public class MapController
    {
        public enum MapId
        {
            DUNGEON = 0
        }

        public static readonly MapController ME = new MapController();

        private Map mMap;

        private List<BaseWeapon> mAllWeapons = new List<BaseWeapon>();

        public void CreateMap(MapId id)
        {
            // The prefab name comes from the enum value: DUNGEON (0) loads "Map0".
            var map = UnityEngine.Object.Instantiate(ThunderAssetController.GetGameObject("Map" + (int)id));
            mMap = map.gameObject.AddComponent<Map>();
        }

        public void ResetAll()
        {
            mAllWeapons.ForEach(x =>
            {
                if (x != null)
                    UnityEngine.Object.Destroy(x.gameObject);
            });

            mAllWeapons.Clear();

            if (mMap != null)
                UnityEngine.Object.Destroy(mMap.gameObject);
        }

        public BaseWeapon CreateWeapon(int id, Vector2 position, int uniqueId)
        {
            var weapon = WeaponUtils.GetWeaponById(id, position);
            // GetWeaponByUniqueId later finds the weapon by this id.
            weapon.SetUniqueId(uniqueId);

            mAllWeapons.Add(weapon);

            return weapon;
        }

        public void RepositionWeapon(int id, Vector2 position)
        {
            var weapon = GetWeaponByUniqueId(id);
            if (weapon == null) return;

            // Puts the weapon into its dropped state before moving it to the new position.
            weapon.OnDropWeapon();
            weapon.transform.position = position;

        }

        public BaseWeapon GetWeaponByUniqueId(int id)
        {
            // Find returns the first match, so with duplicate ids the earliest registered weapon
            // wins.
            var weapon = mAllWeapons.Find(x => x.uniqueId == id);

            if (weapon == null)
            {
                var ids = "";
                mAllWeapons.ForEach(x => ids += x.uniqueId + ", ");
                Debug.LogWarning($"weapon with unique id {id} is not present in the list. the list has these unique ids: {ids}");
            }
            return weapon;
        }
    }
}
