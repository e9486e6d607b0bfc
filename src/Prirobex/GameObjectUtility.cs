/*
 * Creates instances of prefabs and empty component hosts, bulk-toggles arrays and lists of
 * GameObjects, and builds slash-separated hierarchy paths. Instantiation without a parent goes
 * through Create, which lazily builds a Global/Managers/GameObjectUtility chain and caches its
 * leaf in the static managerRoot_, so all such instances share one container. Both prefab creation
 * paths pass worldPositionStays as true.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// UnityEngine.GameObjectの便利クラス
    /// </summary>
    public sealed partial class GameObjectUtility
    {
        /// <summary>
        /// プレハブからインスタンスの生成をする(Global)
        ///親が指定さていない時, ゲームマネージャー配下がなければ作成して、
        ///ゲームマネージャー配下に追加する。親が指定されているときは何もしない。
        ///親の指定がないときは Global -> Managers -> GameObjectUtilityで
        // 管理される
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static GameObject CreateInstance(GameObject prefab, [Optional]GameObject parent)
        {
            return Create(prefab, true, parent);
        }


        /// <summary>
        /// プレハブからインスタンスの生成をする(Global)
        /// parentを指定し生成(こちらの場合はparent指定が必須)
        /// 生成したインスタンスは指定したparentにつながれる。
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="count"></param>
        /// <param name="parent"></param>
        public static GameObject[] CreateInstances(GameObject prefab, int count, [Optional]GameObject parent)
        {
            // A count of zero returns an empty array; each slot gets its own instance under the
            // same parent, or under the shared manager root when parent is omitted.
            GameObject[] objs = new GameObject[count];

            for (int i = 0; i < count; i++)
            {
                objs[i] = Create(prefab, true, parent);
            }

            return objs;
        }

        /// <summary>
        /// 空のGameObjectを作成する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T CreateInstance<T>() where T : MonoBehaviour
        {
            // The object is named with typeof(T).ToString(), the namespace-qualified type name; a
            // fresh GameObject carries only a Transform, so GetComponent finds the component just
            // added.
            var go = new GameObject(typeof(T).ToString());
            go.AddComponent<T>();
            return go.GetComponent<T>();
        }

        /// <summary>
        /// GameObject配列のactiveをまとめてActiveに変更できます。
        /// GameObjectのNullチェックにUnityEngine.SafeCastGameObject使用
        /// </summary>
        /// <param name="gameObjects"></param>
        /// <param name="active"></param>
        public static void SetActiveArray(GameObject[] gameObjects, bool active)
        {
            // Elements are passed to SetActiveSafe, which skips entries that fail IsValidateSafe.
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActiveSafe(active);
            }
        }

        /// <summary>
        /// ListList<GameObject>のactiveをまとめてActiveに変更できます。
        /// GameObjectのNullチェックにUnityEngine.SafeCastGameObject使用
        /// </summary>
        /// <param name="list"></param>
        /// <param name="active"></param>
        public static void SetActiveList(List<GameObject> list, bool active)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetActiveSafe(active);
            }
        }

        /// <summary>
        /// Prepends ancestor names while walking up the Transform chain: an object Child under
        /// Parent under Root yields Root/Parent/Child, and a root object yields just its own name.
        /// </summary>
        public static string GenerateHierarchyPath(GameObject self)
        {
            string path = self.name;
            Transform parent = self.transform.parent;

            while (parent != null)
            {
                path = parent.name + "/" + path;
                parent = parent.parent;
            }

            return path;
        }

        /// <summary>
        /// Cached leaf of the container chain; Unity's null comparison also treats a destroyed
        /// object as null, so once it is destroyed Create builds a new Global and Managers pair.
        /// </summary>
        private static GameObject managerRoot_;

        /// <summary>
        /// プレハブからインスタンスを生成する。親がなければ Global -> Managers -> GameObjectUtility の下に生成する
        /// </summary>
        private static GameObject Create(GameObject prefab, bool worldPositionStays, GameObject parent)
        {
            if (parent == null)
            {
                if (managerRoot_ == null)
                {
                    var global = new GameObject("Global");
                    var managers = new GameObject("Managers");
                    managers.transform.SetParent(global.transform);
                    managerRoot_ = new GameObject("GameObjectUtility");
                    managerRoot_.transform.SetParent(managers.transform);
                }
                parent = managerRoot_;
            }

            // worldPositionStays true keeps the instance's world-space pose instead of
            // reinterpreting it relative to the parent.
            return UnityEngine.Object.Instantiate(prefab, parent.transform, worldPositionStays);
        }
    }
}
