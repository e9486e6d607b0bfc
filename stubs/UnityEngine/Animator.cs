// Stand-in for the Unity engine (animation): not the engine, only what the project's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash;
        public int fullPathHash;
        public float normalizedTime;
    }

    /// <summary>
    /// Keeps the current state of each layer; Play makes a state current at once.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, AnimatorStateInfo> states_ = new Dictionary<int, AnimatorStateInfo>();

        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            int hash = 0;
            foreach (char c in name)
                hash = unchecked(hash * 31 + c);
            return hash;
        }

        public void Play(int stateNameHash) { Play(stateNameHash, 0, 0f); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            states_[layer] = new AnimatorStateInfo { shortNameHash = stateNameHash, fullPathHash = stateNameHash, normalizedTime = normalizedTime };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            states_.TryGetValue(layerIndex, out AnimatorStateInfo info);
            return info;
        }

        public bool IsInTransition(int layerIndex) { return false; }
    }

    public class AnimationClip : Object
    {
    }

    /// <summary>
    /// The host sets the clips that the engine would load from the controller asset.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        private readonly AnimationClip[] clips_;

        public RuntimeAnimatorController(params AnimationClip[] clips) { clips_ = clips; }

        public virtual AnimationClip[] animationClips { get { return clips_; } }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<AnimationClip, AnimationClip> overrides_ = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public override AnimationClip[] animationClips { get { return runtimeAnimatorController.animationClips; } }

        /// <summary>
        /// One (clip, override or null) pair for each clip, in clip order.
        /// </summary>
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            foreach (var clip in animationClips)
            {
                overrides_.TryGetValue(clip, out AnimationClip overrideClip);
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, overrideClip));
            }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (var pair in overrides)
                overrides_[pair.Key] = pair.Value;
        }
    }
}
