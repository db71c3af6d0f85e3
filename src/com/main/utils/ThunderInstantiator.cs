/*
 * Maps component types to prefab objects and spawns them through the per-type pools. Instantiate
 * finds the first table entry whose type is T or a base of T, then gets a free instance from
 * GlobalPooling with that prefab. It can also move the instance to a given world position. The
 * table is filled from ThunderAssetController when the class is first used.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.ui.pooling;
using com.main.character;
using com.main.weapons;
using com.main.weapons.bullets;
using UnityEngine;

namespace com.main.utils
{
    internal class TypeToGameObject
    {
        public Type Type { get; private set; }
        public GameObject GameObject { get; private set; }

        public TypeToGameObject(Type Type, GameObject GameObject)
        {
            this.Type = Type;
            this.GameObject = GameObject;
        }

        public bool CompareTypes(Type toCompare)
        {
            // Subclasses match too, so Pistol or Shotgun resolve to the Weapon prefab.
            return toCompare == this.Type || toCompare.IsSubclassOf(this.Type);
        }
    }
    
    public class ThunderInstantiator
    {
        /// <summary>
        /// Order matters, because the first matching entry wins.
        /// </summary>
        private static readonly List<TypeToGameObject> mGameObjectByType = new List<TypeToGameObject>()
        {
            new TypeToGameObject(typeof(Character), ThunderAssetController.GetGameObject("Player")),
            new TypeToGameObject(typeof(Bullet), ThunderAssetController.GetGameObject("Bullet")),
            new TypeToGameObject(typeof(BaseWeapon), ThunderAssetController.GetGameObject("Weapon")),
            new TypeToGameObject(typeof(Corpse), ThunderAssetController.GetGameObject("Corpse")),
            new TypeToGameObject(typeof(ui.feed.KillFeed), ThunderAssetController.GetGameObject("KillElement")),
            new TypeToGameObject(typeof(ui.feed.MessageFeed), ThunderAssetController.GetGameObject("MessageElement"))
        };
        
        public static T Instantiate<T>(Vector2? worldPosition = null, Transform parent = null) where T : MonoBehaviour, IPooling
        {
            var gameObjectRef = GetGameObjectReference(typeof(T));
            // An unmapped type throws instead of returning null.
            if(gameObjectRef == null)
                throw new Exception("Thunder Instantiator doesn't have the GameObject reference for Type " + typeof(T));
            
            var toReturn = GlobalPooling<T>.GetFree(gameObjectRef, parent);
            // Without worldPosition, the transform is left as the pool returned it.
            if (worldPosition != null) toReturn.transform.position = (Vector3) worldPosition;

            return toReturn;
        }

        private static GameObject GetGameObjectReference(Type type)
        {
            // Scans the table in order and returns null when nothing matches.
            foreach (var refType in mGameObjectByType)
            {
                if (refType.CompareTypes(type)) return refType.GameObject;
            }

            return null;
        }
    }
}
