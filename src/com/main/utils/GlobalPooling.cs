/*
 * Keeps one lazily created pool per type T. The first GetFree builds the pool from the reference
 * object and parent, and later calls reuse it and ignore refObject.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.domain.ui.pooling;
using UnityEngine;

namespace com.main.utils
{
    public static class GlobalPooling<T> where T : MonoBehaviour, IPooling
    {
        private static readonly Dictionary<Type, ZalrotorPooling<T>> mGlobalPool = new Dictionary<Type, ZalrotorPooling<T>>();
        
		public static T GetFree(GameObject refObject = null, Transform parent = null)
		{
			if (mGlobalPool.TryGetValue(typeof(T), out var pool))
				return pool.Collect(parent);

			pool = new ZalrotorPooling<T>();
            pool.Initialize(refObject, parent);
            mGlobalPool.Add(typeof(T), pool);
			return pool.Collect(parent);
		}
    }
}
