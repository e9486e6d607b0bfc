using System;
using UnityEngine;
using Animator = UnityEngine.Animator;

namespace Prirobex
{
    /// <summary>
    /// The Safe methods return without effect, or with a neutral value, when given a null or
    /// destroyed Animator.
    /// </summary>
    public static class AnimatorExtensionMethods
	{
        /// <summary>
		/// 指定したアニメーターの速度を変更
		/// </summary>
		/// <param name="animator"></param>
		/// <param name="speed"></param>
		public static void ChangeSpeedSafe(this Animator animator, float speed)
		{
			if (animator == null)
				return;

			animator.speed = speed;
		}

        /// <summary>
		/// 今現在実行されているアニメーション進捗率を取得
		/// </summary>
		/// <param name="animator"></param>
		/// <param name="layerIndex"></param>
		/// <returns></returns>
        public static float GetNormalizedTimeSafe(this Animator animator,int layerIndex = AnimatorUtility.BaseLayerIndex)
		{
			if(animator == null)
				return 0f;

            // normalizedTime goes past 1 on looping states, e.g. 2.5 means the middle of the third
            // loop.
            return animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime;
		}


        /// <summary>
        /// アニメーターに対してアクションを実行
        /// 
        /// もらう値がNullの利用手間を省くため 
        /// アクションにnull来たらスルーする
        /// </summary>
        /// <param name="animators"></param>
        /// <param name="action"></param>
        [Obsolete]
        public static void  UpdateActionSafe(this Animator[] animators, Action<Animator> action)
        {
            // Null entries in the array are skipped, but a null array or a null action throws.
            foreach (var animator in animators)
            {
                // nullの無駄な利用の手間を省くため nullならスルーするような
                // アクションにする
                if (null == animator)
                {
                    continue;
                }
                action(animator);
            }
        }

        /// <summary>
        /// アニメーターに対してアクションを実行
        /// 
        /// もらう値がNullの利用手間を省くため 
        /// アクションにnull来たらスルーする
        /// </summary>
        /// <param name="animators"></param>
        /// <param name="action"></param>
        [Obsolete]
        public static void UpdateActionSafe<T1>(this Animator[] animators, Action<Animator,T1> action,T1 args1)
        {
            foreach (var animator in animators)
            {
                // nullの無駄な利用の手間を省くため nullならスルーするような
                // アクションにする
                if (null == animator)
                {
                    continue;
                }
                action(animator, args1);
            }
        }


        /// <summary>
        /// アニメーターに対してアクションを実行
        /// 
        /// もらう値がNullの利用手間を省くため 
        /// アクションにnull来たらスルーする
        /// </summary>
        /// <param name="animators"></param>
        /// <param name="action"></param>
        public static void UpdateActionSafe(this Animator[] animators, IAction<Animator> action)
        {
            foreach (var animator in animators)
            {
                // nullの無駄な利用の手間を省くため nullならスルーするような
                // アクションにする
                if (null == animator)
                {
                    continue;
                }
                action.Action(animator);
            }
        }

        /// <summary>
        /// アニメーターに対してアクションを実行
        /// 
        /// もらう値がNullの利用手間を省くため 
        /// アクションにnull来たらスルーする
        /// </summary>
        /// <param name="animators"></param>
        /// <param name="action"></param>
        public static void UpdateActionSafe<T1>(this Animator[] animators, IAction<Animator, T1> action, T1 args1)
        {
            foreach (var animator in animators)
            {
                // nullの無駄な利用の手間を省くため nullならスルーするような
                // アクションにする
                if (null == animator)
                {
                    continue;
                }
                action.Action(animator, args1);
            }
        }


        /// <summary>
        /// 有効化されているか取得
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool IsActiveAndEnabledSafe(this Animator self)
        {
            // activeInHierarchy is checked before isActiveAndEnabled, and both have to be true.
            return (null != self && true == self.gameObject.activeInHierarchy && true == self.isActiveAndEnabled);
        }

        /// <summary>
        /// animNameHashがnullの場合、現在実行中のanimNameに対してバリデーションが行われる
        /// </summary>
        /// <param name="self"></param>
        /// <param name="animNameHash"></param>
        /// <param name="layerIndex"></param>
        /// <returns></returns>
        public static bool IsPlayingSafe(this Animator self, int animNameHash = 0, int layerIndex = AnimatorUtility.BaseLayerIndex)
        {
            // A hash of 0 means "whatever is current", which counts as playing only when no
            // transition is underway. Any hash also needs speed above 0, so a paused animator
            // never counts as playing.
            return ((null != self) && (animNameHash == 0 ? !self.IsInTransition(layerIndex) : self.GetCurrentAnimatorStateInfo(layerIndex).shortNameHash == animNameHash) && self.speed > 0.0f);
        }

        /// <summary>
        /// animNameを利用してアニメーションがプレイしているかチェックする
        /// </summary>
        /// <param name="self"></param>
        /// <param name="animName"></param>
        /// <param name="layerIndex"></param>
        /// <returns></returns>
        public static bool IsPlayingSafe(this Animator self, string animName, int layerIndex = AnimatorUtility.BaseLayerIndex)
        {
            // A state name is compared through its short-name hash, so the same name under
            // different sub-state machines matches either.
            return self.IsPlayingSafe(Animator.StringToHash(animName), layerIndex);
        }


        /// <summary>
        /// animNameのアニメーションが再生可能かどうか
        /// </summary>
        /// <param name="self"></param>
        /// <param name="animName"></param>
        /// <param name="layerIndex"></param>
        /// <returns></returns>
        public static bool IsPlayAvalibleSafe(this Animator self, string animName, int layerIndex = AnimatorUtility.BaseLayerIndex)
        {
            return self.IsPlayAvalibleSafe(Animator.StringToHash(animName),layerIndex);
        }


        /// <summary>
        /// animNameのアニメーションが再生可能かどうか
        /// </summary>
        /// <param name="self"></param>
        /// <param name="shortNameHash"></param>
        /// <param name="layerIndex"></param>
        /// <returns></returns>
        public static bool IsPlayAvalibleSafe(this Animator self, int shortNameHash, int layerIndex = AnimatorUtility.BaseLayerIndex)
        {
            // A null animator fails the enabled check, so it is never reported as playable.
            return (!self.IsPlayingSafe(shortNameHash, layerIndex) && self.IsActiveAndEnabledSafe());
        }

        /// <summary>
        /// 再生しているアニメーションを先頭に戻す
        /// </summary>
        /// <param name="self"></param>
        /// <param name="layerIndex"></param>
        /// <param name="normalizedTime"></param>
        public static void RestartSafe(this Animator self, int layerIndex = AnimatorUtility.BaseLayerIndex, float normalizedTime = 0.0f)
        {
            // Replays the current state by its full-path hash from normalizedTime, 0 by default.
            if (self != null)
                self.Play(self.GetCurrentAnimatorStateInfo(layerIndex).fullPathHash, layerIndex, normalizedTime);
        }

        /// <summary>
        /// animNameからアニメーションを再生する
        /// </summary>
        /// <param name="self"></param>
        /// <param name="animName"></param>
        /// <param name="layerIndex"></param>
        /// <param name="normalizedTime"></param>
        /// <param name="forcePlay"></param>
        public static void PlaySafe(this Animator self, string animName, int layerIndex = AnimatorUtility.BaseLayerIndex, float normalizedTime = 0.0f, bool forcePlay = false)
        {
            if (self != null)
                self.PlaySafe(Animator.StringToHash(animName), layerIndex, normalizedTime, forcePlay);
        }

        /// <summary>
        /// ShortNameHashからアニメーションを再生する
        /// </summary>
        /// <param name="self"></param>
        /// <param name="shortNameHash"></param>
        /// <param name="layerIndex"></param>
        /// <param name="normalizedTime"></param>
        /// <param name="forcePlay"></param>
        public static void PlaySafe(this Animator self, int shortNameHash, int layerIndex = AnimatorUtility.BaseLayerIndex, float normalizedTime = 0.0f, bool forcePlay = false)
        {
            // Unless forcePlay is set, a state that is already playing is left alone so it does
            // not restart. A paused state (speed 0) is restarted anyway.
            if (self != null && (forcePlay || !self.IsPlayingSafe(shortNameHash, layerIndex)))
                self.Play(shortNameHash, layerIndex, normalizedTime);
        }
    }

    /// <summary>
    /// BaseLayerIndex 0 is the first layer, used as the default by every helper above.
    /// </summary>
    public static class AnimatorUtility
    {
        /// <summary>
        /// ベースレイヤインデックス値
        /// </summary>
        public const int BaseLayerIndex = 0;


        /// <summary>
        /// アニメーターの制御フラグ
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="enabled"></param>
        public static void ChangeEnabled(Animator animator,
                              bool enabled)
        {
            if (null == animator)
            {
                return;
            }
            animator.enabled = enabled;
        }
    }
}
