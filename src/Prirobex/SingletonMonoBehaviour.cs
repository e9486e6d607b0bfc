using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// シングルトン型MonoBehaviour
    /// </summary>
    /// <typeparam name="T">型名</typeparam>
    public class SingletonMonoBehaviour<T>
        : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// インスタンスプロパティ
        /// </summary>
        public static T Instance { get { return instance_; } }

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        protected static T instance_ = null;

        /// <summary>
        /// 起動時処理.
        /// </summary>
        protected void Awake()
        {
            instance_ = this as T;
            // An override that skips the base call also skips DontDestroyOnLoad.
            OnInitialize();
        }

        /// <summary>
        /// 停止時処理.
        /// </summary>
        protected void OnDestroy()
        {
            // interfaceチェック
            if (this is BridgeMonoBehaviour == true)
            {
                ((BridgeMonoBehaviour)(object)this).BridgeDone();
            }
            if (instance_ == this)
            {
                instance_ = null;
            }
            // OnFinalize runs after instance_ is cleared, so the instance's overrides see Instance as null.
            OnFinalize();
        }

        /// <summary>
        /// シーンを跨いで移動して来た時のインスタンス化処理
        /// </summary>
        protected virtual void OnInitialize()
        {
            // シーンを跨いでも移動しない
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// シーンを跨いで移動して来た時の終了処理
        /// </summary>
        protected virtual void OnFinalize()
        {
        }

        /// <summary>
        ///  MonoBehaviourイベント関数
        /// </summary>
        protected virtual void OnEnable()
        {

        }

        /// <summary>
        /// MonoBehaviourイベント関数
        /// </summary>
        protected virtual void Start()
        {

        }

        /// <summary>
        /// MonoBehaviourイベント関数
        /// </summary>
        protected virtual void FixedUpdate()
        {

        }

        /// <summary>
        /// MonoBehaviourイベント関数
        /// </summary>
        protected virtual void Update()
        {

        }

        /// <summary>
        /// MonoBehaviourイベント関数
        /// </summary>
        protected virtual void LateUpdate()
        {

        }

        /// <summary>
        /// MonoBehaviourイベント関数
        /// </summary>
        protected virtual void OnDisable()
        {

        }
    }
}
