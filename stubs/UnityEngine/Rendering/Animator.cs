// Stand-in for the engine's Animator: parameters are kept and readable; there is no state machine.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal string stateTag;

        // Short name or "Base Layer.Name".
        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == "Base Layer." + stateName);
        }

        public bool IsTag(string tag)
        {
            return stateTag != null && tag == stateTag;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> triggerCounts = new Dictionary<string, int>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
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

        // Host side: the state a layer is in, as the state machine would have put it.
        public void SetCurrentState(string name, string tag = null, int layerIndex = 0)
        {
            states[layerIndex] = new AnimatorStateInfo { stateName = name, stateTag = tag };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return states.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : default;
        }
    }
}
