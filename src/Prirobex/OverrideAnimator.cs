/*
 * Replaces a serialized Animator's controller with an AnimatorOverrideController built from it,
 * then lets callers swap individual clips by the hash of a source clip's name. ChangeClip stages a
 * pair in overrideList_ and records the hash in overrideNameList_; ApplyOverrides pushes the
 * staged list to the controller only when a change is pending. ChangeOverrideController re-reads
 * the overrides and resets every clip whose hash was never recorded back to its source clip.
 * overrideList_ and sourceClips_ share one index per clip, and name hashes are cached in a static
 * dictionary shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Prirobex
{
    /// <summary>
    /// AnimatorのオーバーライドコントローラーをEntityに手軽に適応させるための拡張機能＆ユーティリティクラス
    /// </summary>
    public class OverrideAnimator : MonoBehaviour
    {
        /// <summary>
        /// Clip名のハッシュを登録する
        /// </summary>
        private static Dictionary<string, int> convertDict_ = new Dictionary<string, int>();
        /// <summary>
        /// オーバーライド先のAnimatorを取得する
        /// </summary>
        public Animator Animator
        {
            get
            {
                return animator_;
            }
        }
        /// <summary>
        /// 各リストの初期容量
        /// </summary>
        private const int Capacity = 8;
        /// <summary>
        /// AnimatorのStateの名前をハッシュ化する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int StringToHash(string name)
        {
            // Each name is hashed with Animator.StringToHash once and afterwards served from the
            // shared cache.
            int hash;
            if (convertDict_.TryGetValue(name, out hash))
            {
                return hash;
            }

            hash = Animator.StringToHash(name);
            convertDict_.Add(name, hash);
            return hash;
        }

        /// <summary>
        /// Must be assigned before Awake, which reads its runtimeAnimatorController.
        /// </summary>
        [SerializeField]
        private Animator animator_; // オーバーライド先のAnimator

        protected AnimatorOverrideController overrideController_;  // オーバーライドコントローラそのもの。Animatorが保持しているコントローラ
        protected List<KeyValuePair<AnimationClip, AnimationClip>> overrideList_; // 適応後の一覧。KeyValuePair<Animatorが再生しているClip, オーバーライドされた後のClip>
        protected List<AnimationClip> sourceClips_; // オーバーライドコントローラが参照しているClipの一覧。。
        protected List<int> overrideNameList_;  // オーバーライドしたいClipのハッシュリスト
        protected bool isInitialized_; // 初期化が完了したか
        protected bool isChange_;

        private void Initialize()
        {

            overrideController_ = new AnimatorOverrideController(animator_.runtimeAnimatorController);
            animator_.runtimeAnimatorController = overrideController_;
            // Set before ChangeOverrideController runs at the end, since that method calls
            // Initialize whenever the flag is false.
            isInitialized_ = true;

            overrideList_ = new List<KeyValuePair<AnimationClip, AnimationClip>>(Capacity);
            overrideNameList_ = new List<int>(Capacity);
            sourceClips_ = new List<AnimationClip>(Capacity);
            // Snapshot of the original clips in controller order; ChangeClip later pairs new
            // overrides with the clip whose name has the requested hash.
            foreach (var src in overrideController_.animationClips)
            {
                sourceClips_.Add(src);
            }
            // With overrideNameList_ still empty, this first pass maps every clip to its own
            // source clip.
            ChangeOverrideController();
        }

        /// <summary>
        /// Animatorが管理しているコントローラをオーバーライドされたコントローラに差し替える
        /// </summary>
        public void ChangeOverrideController()
        {
            if (!isInitialized_)
            {
                Initialize();
            }
            overrideController_.GetOverrides(overrideList_);
            for (int i = 0; i < sourceClips_.Count; i++)
            {
                // Clips whose name hash was registered by ChangeClip keep their replacement; every
                // other position is reset to the clip taken from sourceClips_ at the same index.
                if (FindIndex(sourceClips_[i].name) == -1)
                {
                    overrideList_[i] = new KeyValuePair<AnimationClip, AnimationClip>(overrideList_[i].Key, sourceClips_[i]);
                }
            }

            overrideController_.ApplyOverrides(overrideList_);
        }
     
        /// <summary>
        /// Initialization happens here, so ChangeClip and ApplyOverrides need Awake to have run
        /// first; the Animator is then enabled.
        /// </summary>
        internal void Awake()
        {
            Initialize();
            animator_.enabled = true;
        }

        internal void OnDestroy()
        {
            animator_.enabled = false;
        }

        internal int FindIndex(string name)
        {
            int hash = StringToHash(name);
            return overrideNameList_.FindIndex(h => h == hash);
        }

        internal int FindIndex(int hashCode)
        {
            return overrideNameList_.FindIndex(h => h == hashCode);
        }
        /// <summary>
        /// Animatorで再生されるAnimationClipを差し替える。差し替えるClipはListで管理。
        /// AnimationControllerのClipと入れ替える。
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="hashCode"></param>
        public void ChangeClip(AnimationClip clip, int hashCode)
        {
            // overrideList_ holds one pair per source clip, in the order of sourceClips_.
            int index = sourceClips_.FindIndex(src => StringToHash(src.name) == hashCode);

            // 差し替え
            overrideList_[index] = new KeyValuePair<AnimationClip, AnimationClip>(sourceClips_[index], clip);
            // 同じなら
            if (FindIndex(hashCode) == -1)
            {
                // A hashCode matching no source clip name gives index -1, and the indexer above
                // throws before reaching here; each hash is recorded only once, so later swaps for
                // it just replace the pair.
                overrideNameList_.Add(hashCode);
            }
            isChange_ = true;
        }


        /// <summary>
        /// クリップを差し替える。
        /// </summary>
        public void ApplyOverrides()
        {
            // isChange_ is set by ChangeClip, so several swaps are applied in one call and a call
            // with nothing staged is skipped.
            if (isChange_)
            {

                overrideController_.ApplyOverrides(overrideList_);

                isChange_ = false;
            }
        }

    }
}
