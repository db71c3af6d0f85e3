/*
 * A pool of one kind of pooled object. Collect hands out a free instance, or makes a new one from
 * the reference object, and moves it under the given parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.zalrotor.domain.ui.pooling
{
    public class ZalrotorPooling<T> where T : MonoBehaviour, IPooling
    {
        private readonly List<T> mPool = new List<T>();
        private GameObject mRefObject;
        private Transform mParent;

        public void Initialize(GameObject refObject, Transform parent)
        {
            mRefObject = refObject;
            mParent = parent;
        }

        public T Collect(Transform parent)
        {
            // Instances destroyed elsewhere (a reset, their parent's end) leave the pool.
            mPool.RemoveAll(x => x == null);

            var item = mPool.Find(x => !x.isUsing());
            if (item == null)
            {
                var go = Object.Instantiate(mRefObject, parent ?? mParent);
                item = go.GetComponent<T>() ?? go.AddComponent<T>();
                mPool.Add(item);
            }
            else item.transform.SetParent(parent ?? mParent, false);

            item.OnCollect();
            return item;
        }
    }
}
