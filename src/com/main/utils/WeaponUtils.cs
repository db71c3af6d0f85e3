/*
 * Looks up a weapon's concrete type and sprite name from its id; the ids match each class's id
 * property. GetWeaponById spawns a weapon of the mapped type by building a closed generic
 * ThunderInstantiator.Instantiate through reflection, because the type is known only at run time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using com.main.weapons;
using com.main.weapons.melee;
using com.main.weapons.ranged;
using UnityEngine;

namespace com.main.utils
{
    public class WeaponUtils
    {
        private static readonly Dictionary<int, Type> mWeapons = new Dictionary<int, Type>
        {
            {0, typeof(Stick) },
            {1, typeof(Bat) },
            {2, typeof(Knife)},
            {3, typeof(Sword)},
            {4, typeof(Pistol)},
            {5, typeof(Shotgun)},
            {6, typeof(Ak)},
            {7, typeof(Bazooka)}
        };

        private static readonly Dictionary<int, string> mWeaponsSpriteName = new Dictionary<int, string>
        {
            {0, "stick"},
            {1, "bat"},
            {2, "knife"},
            {3, "sword"},
            {4, "pistol"},
            {5, "shotgun"},
            {6, "ak"},
            {7, "bazooka"}
        };
        
        public static Type GetWeaponTypeById(int id)
        {
            // An unknown id gives null.
            return mWeapons.TryGetValue(id, out var type) ? type : null;
        }

        public static string GetWeaponSpriteName(int id)
        {
            return mWeaponsSpriteName.TryGetValue(id, out var name) ? name : null;
        }

        public static BaseWeapon GetWeaponById(int id, Vector2 position)
        {
            // For an unknown id, GetWeaponTypeById returns null, and MakeGenericMethod then
            // throws.
            var instantiateMethod = typeof(ThunderInstantiator).GetMethod("Instantiate");
            var generic = instantiateMethod.MakeGenericMethod(new Type[]{GetWeaponTypeById(id)});
            
            // The arguments follow Instantiate's order: the position is boxed for its nullable
            // Vector2 parameter, and null is the parent.
            return generic.Invoke(null, new object[]{position, null}) as BaseWeapon;
        }
    }
}
