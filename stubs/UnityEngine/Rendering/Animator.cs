// Stand-in for the engine's Animator: parameters are kept and readable; there is no state machine.
using System.Collections.Generic;

namespace UnityEngine
{
    // With no state machine no state is ever entered, so no state carries a tag.
    public struct AnimatorStateInfo
    {
        public bool IsTag(string tag)
        {
            return false;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> triggerCounts = new Dictionary<string, int>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool value) => bools[name] = value;

        // Also reads a trigger: set until ResetTrigger (nothing consumes it here).
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetTrigger(string name)
        {
            bools[name] = true;
            triggerCounts[name] = TriggerCount(name) + 1;
        }

        public void ResetTrigger(string name) => bools[name] = false;

        // Host side: how many times SetTrigger(name) was called.
        public int TriggerCount(string name) => triggerCounts.TryGetValue(name, out int n) ? n : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return default;
        }
    }
}
