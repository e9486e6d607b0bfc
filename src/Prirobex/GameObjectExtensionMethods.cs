/*
 * Null-tolerant wrappers for common GameObject operations: fetching or adding a component, playing
 * an Animator, toggling active state for single objects, arrays and component lists, reading
 * active flags, and assigning layers, optionally down the whole child hierarchy. The collection
 * helpers send each element into SetActiveSafe, so every path shares its IsValidateSafe gate and
 * its skip when the object is already in the requested state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// UnityEngine.GameObject拡張機能クラス
    /// </summary>
    public static class GameObjectExtensionMethods
    {
        /// <summary>
        /// UnityEngine.GameObject.tryGetComponent TComponentがなかった場合追加する
        /// </summary>
        public static TComponent GetOrAddComponentSafe<TComponent>(this GameObject self) where TComponent : Component
        {
            // GetComponent yields null when no component of this type is attached; only then is
            // one added, so repeated calls return the same instance.
            TComponent comp = self.GetComponent<TComponent>();

            if (comp == null)
            {
                comp = self.AddComponent<TComponent>();
            }

            return comp;
        }

        /// <summary>
        /// MonoBehaviourの変わりにAnimatorを呼び出す。
        /// ただし転送したい情報はAnimのClipにUnityEvent化したメソッドを組み込んで行うものに限る。
        /// </summary>
        /// <param name="self"></param>
        public static void PlayAnimatorSafe(this GameObject self)
        {
            Animator animator = self.GetComponent<Animator>();
            // Without an Animator the call does nothing; a disabled Animator is not updated, so it
            // is enabled before Play is requested.
            if (animator == null)
            {
                return;
            }
            animator.enabled = true;
            animator.Play(0);
        }
        /// <summary>
        /// GameObject.SetActive, nullチェック付き
        /// </summary>
        /// <param name="self"></param>
        /// <param name="active"></param>
        public static void SetActiveSafe(this GameObject self, bool active)
        {
            // Returns early for an object that fails IsValidateSafe or whose activeSelf already
            // equals the requested value, so SetActive is only called for a real change.
            if (!self.IsValidateSafe() ||  self.activeSelf == active)
            {
                return;
            }

            self.SetActive(active);
        }

        /// <summary>
        /// GameObject.SetActive, 複数指定バージョン, nullチェック付き
        /// </summary>
        public static void SetActivesSafe(this GameObject[] self, bool active)
        {

            // Each element goes through SetActiveSafe, which performs the per-item validity check.
            foreach (var item in self)
            {
                item.SetActiveSafe(active);
            }
        }
        /// <summary>
        /// GameObject.activeSelf, nullチェック付き
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool activeSelfSafe(this GameObject self)
        {

            // An invalid object reads as inactive instead of being queried.
            return self.IsValidateSafe() ? self.activeSelf : false;
        }
        /// <summary>
        /// GameObject.activeInHierarchy, nullチェック付き
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool activeInHierarchySafe(this GameObject self)
        {

            // activeInHierarchy is also false when any ancestor is inactive; an invalid object
            // likewise reads as false.
            return self.IsValidateSafe() ? self.activeInHierarchy : false;

        }

        /// <summary>
        /// GameObject.layer
        /// UnityEngine.SafeCastGameObjectで囲っている場合はそちらを使用した方が良い
        /// </summary>
        /// <param name="self"></param>
        /// <param name="layer"></param>
        /// <param name="recursive"></param>
        public static void SetLayerSafe(this GameObject self, int layer, bool recursive = false)
        {

            if (!self.IsValidateSafe())
                return;

            self.layer = layer;

            // Recursion walks the hierarchy depth first, revalidating each child and giving it the
            // same layer: a root with children A and B, where A has child C, ends with all four
            // objects on the layer.
            if (recursive)
            {
                if (self.transform.childCount != 0)
                {
                    foreach (Transform child in self.transform)
                    {
                        child.gameObject.SetLayerSafe(layer, recursive);
                    }
                }
            }
        }

        /// <summary>
        /// GameObject.layer
        /// 引数にnullが入っていたら休止、引数がstringならキャストしてApply
        /// </summary>
        /// <param name="self"></param>
        /// <param name="layerName"></param>
        /// <param name="recursive"></param>
        public static void SetLayerSafe(this GameObject self, string layerName, bool recursive = false)
        {
            if (!self.IsValidateSafe())
                return;

            // LayerMask.NameToLayer returns -1 for a name not defined in the project; the name
            // string is passed down unchanged, so it is looked up again for every descendant.
            self.layer = LayerMask.NameToLayer(layerName);

            if (recursive)
            {
                if (self.transform.childCount != 0)
                {
                    foreach (Transform child in self.transform)
                    {
                        child.gameObject.SetLayerSafe(layerName, recursive);
                    }
                }
            }
        }
        /// <summary>
        /// GameObject.SetActive, List<T>バージョン, nullチェック付き
        /// </summary>
        public static void SetActives<T>(this System.Collections.Generic.List<T> self, bool active) where T : Component
        {
            // Count is read once before the loop; each element is checked with IsValidateSafe as a
            // component before its gameObject is toggled.
            int count = self.Count;
            for (int i = 0; i < count; i++)
            {
                if (self[i].IsValidateSafe())
                {
                    self[i].gameObject.SetActiveSafe(active);
                }
            }


        }
        /// <summary>
        /// GameObject.SetActive, Array<T>バージョン, nullチェック付き
        /// </summary>
        public static void SetActives<T>(this T[] self, bool active) where T : Component
        {
            foreach (var item in self)
            {
                // Destroyed or null elements are skipped.
                if (item.IsValidateSafe())
                {
                    item.gameObject.SetActiveSafe(active);
                }
            }
        }
    }
}
