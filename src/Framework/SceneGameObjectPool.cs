/*
 * Recycles scene GameObjects per original prefab. Instantiate pops an inactive pooled copy when
 * one exists; otherwise it creates a new one and records its original. Destroy deactivates an
 * instance after a delay and pushes it onto its original's stack. The pool object is created
 * lazily on first access to Pool and is not kept across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class SceneGameObjectPool : MonoBehaviour
    {
        private static SceneGameObjectPool _pool;

        private Dictionary<Object, Stack<GameObject>> _free = new Dictionary<Object, Stack<GameObject>>();

        private Dictionary<GameObject, Object> _originals = new Dictionary<GameObject, Object>();

        public static SceneGameObjectPool Pool
        {
            get
            {
                if (_pool == null)
                {
                    _pool = new GameObject("SceneGameObjectPool").AddComponent<SceneGameObjectPool>();
                }
                return _pool;
            }
        }

        public new Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Stack<GameObject> free;
            if (_free.TryGetValue(original, out free) && free.Count > 0)
            {
                GameObject pooled = free.Pop();
                pooled.transform.position = position;
                pooled.transform.rotation = rotation;
                pooled.SetActive(true);
                return pooled;
            }
            GameObject instance = Object.Instantiate(original, position, rotation) as GameObject;
            // Only instances made here are recorded, so Destroy needs an instance that came from
            // this Instantiate.
            _originals[instance] = original;
            return instance;
        }

        public void Destroy(GameObject instance, float delay)
        {
            StartCoroutine(Release(instance, delay));
        }

        private IEnumerator Release(GameObject instance, float delay)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            // Deactivating before pushing keeps a pooled instance inactive until Instantiate
            // repositions and enables it.
            instance.SetActive(false);
            Stack<GameObject> free;
            if (!_free.TryGetValue(_originals[instance], out free))
            {
                _free[_originals[instance]] = free = new Stack<GameObject>();
            }
            free.Push(instance);
        }
    }
}
