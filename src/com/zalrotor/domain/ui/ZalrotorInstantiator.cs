/*
 * Creates copies of Unity objects and, outside production profiles, checks for components that
 * still show their starting value after creation. Each new hierarchy is searched for the component
 * types listed in mVerifications (only Text and its "text" property here). Each match is queued
 * together with its property value at that moment, which is right after instantiation and before
 * the caller can change it. A coroutine on the calling behaviour then waits ten frames and empties
 * the shared queue, checking each object that still exists.
 */
using com.zalrotor.airong.utils;
using com.zalrotor.domain.profiles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


namespace com.zalrotor.domain.ui
{
    public class ZalrotorInstantiator
    {
        const bool LOG = false;

        /// <summary>
        /// This queue is static and shared by every call. Entries added while no coroutine can
        /// start stay in it until a later call starts one.
        /// </summary>
        private static readonly Queue<InstantiatorVerifier> mCreatedObjectsQueue;
        private static readonly List<VerificationItem> mVerifications;

        /// <summary>
        /// Allow us to obtain a value from object property
        /// </summary>
        /// <param name="src"></param>
        /// <param name="propName"></param>
        /// <returns></returns>
        private static object GetPropValue(object src, string propName) =>
            src.GetType().GetProperty(propName)?.GetValue(src, null);

        /// <summary>
        /// The result of the "as" cast is null when refObj is not a GameObject. Verification then
        /// returns at once.
        /// </summary>
        public static GameObject Instantiate(MonoBehaviour monoref, Object refObj)
        {
            GameObject obj = Object.Instantiate(refObj) as GameObject;
            CheckForVerifications(monoref, obj);

            return obj;
        }

        public static GameObject Instantiate(MonoBehaviour monoref, Object refObj, Transform parent)
        {
            GameObject obj = Object.Instantiate(refObj, parent) as GameObject;
            CheckForVerifications(monoref, obj);

            return obj;
        }

        /// <summary>
        /// Uses an identity rotation.
        /// </summary>
        public static GameObject Instantiate(MonoBehaviour monoref, Object refObj, Vector3 position, Transform parent)
        {
            return Instantiate(monoref, refObj, position, Quaternion.identity, parent);
        }

        public static GameObject Instantiate(MonoBehaviour monoref, Object refObj, Vector3 position,
            Quaternion rotation, Transform parent)
        {
            GameObject obj = Object.Instantiate(refObj, position, rotation, parent) as GameObject;
            CheckForVerifications(monoref, obj);

            return obj;
        }

        /// <summary>
        /// Returns at once for a null object or a production profile.
        /// </summary>
        private static void CheckForVerifications(MonoBehaviour monoref, GameObject obj)
        {
            if (obj == null)
                return;

            if (BaseProfile.ME.production)
                return;

            foreach (var item in mVerifications)
                CheckForVerifications(obj.transform, item);

            
            // A coroutine starts only when the calling behaviour is active and enabled, because
            // StartCoroutine needs that. Several coroutines can end up emptying the same queue.
            if (mCreatedObjectsQueue.Count > 0 && monoref.isActiveAndEnabled)
                monoref.StartCoroutine(VerifyIntegrity());
        }

        /// <summary>
        /// Searches the given transform and all of its descendants, including inactive ones, and
        /// queues one verifier for each component found.
        /// </summary>
        private static void CheckForVerifications(Transform obj, VerificationItem item)
        {
            var objs = obj.GetComponents(item.objectType);

            foreach (var c in objs)
                mCreatedObjectsQueue.Enqueue(new InstantiatorVerifier(item.objectType, item.propertyName, c.gameObject));

            foreach (Transform childTransform in obj.transform)
                CheckForVerifications(childTransform, item);
        }


        /// <summary>
        /// The ten end-of-frame waits give the caller time to fill in content before values are
        /// compared.
        /// </summary>
        private static IEnumerator VerifyIntegrity()
        {
            for (int i = 0; i < 10; i++)
                yield return new WaitForEndOfFrame();

            while (mCreatedObjectsQueue.Count > 0)
            {
                var obj = mCreatedObjectsQueue.Dequeue();

                // Objects destroyed in the meantime compare equal to null under Unity's equality,
                // so they are skipped.
                if (obj.gameObject != null && !obj.ValueHasChanged())
                    Utils.logWarning("not filled in: " + obj.gameObject.name + "." + obj.propertyName);
            }
        }

        static ZalrotorInstantiator()
        {
            mCreatedObjectsQueue = new Queue<InstantiatorVerifier>();
            mVerifications = new List<VerificationItem>
            {
                new VerificationItem(typeof(Text), "text")
            };
        }

        private struct VerificationItem
        {
            public readonly Type objectType;
            public readonly string propertyName;

            public VerificationItem(Type objectType, string propertyName)
            {
                this.objectType = objectType;
                this.propertyName = propertyName;
            }
        }

        /// <summary>
        /// Looks the component up by type name, so on an object with several of that type it always
        /// reads the first one.
        /// </summary>
        private class InstantiatorVerifier
        {
            public readonly Type objectType;
            public readonly string propertyName;
            public readonly GameObject gameObject;
            public readonly object mInitialValue;


            public InstantiatorVerifier(Type objectType, string propertyName, GameObject gameObject)
            {
                this.objectType = objectType;
                this.propertyName = propertyName;
                this.gameObject = gameObject;
                mInitialValue = GetPropValue(gameObject.GetComponent(objectType.Name), propertyName);
            }

            /// <summary>
            /// Returns true when the starting value was null, empty or the text "null". Otherwise
            /// it returns true only if the current value differs, so a Text that still reads its
            /// starting label gives false.
            /// </summary>
            public bool ValueHasChanged()
            {
                if (mInitialValue == null || mInitialValue.ToString().Length == 0 || mInitialValue.ToString() == "null")
                    return true;

                return !GetPropValue(gameObject.GetComponent(objectType.Name), propertyName).Equals(mInitialValue);
            }
        }
    }
}
