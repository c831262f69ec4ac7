// Stand-in of the Unity engine's Animator, written from the calls that the game makes: bool and
// trigger parameters, a state machine that the host gives (the controller asset): states with a
// length, transitions on triggers, bools or exit time, animation events (a function sent to the
// object at a time of a state) and StateMachineBehaviours on states.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The controller asset, built by the host.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal class StateDef
        {
            internal string m_sName;
            internal float m_fLength;
            internal bool m_bLoop;
            internal readonly List<KeyValuePair<float, string>> m_events = new List<KeyValuePair<float, string>>();
            internal readonly List<Type> m_behaviours = new List<Type>();
        }
        internal class TransitionDef
        {
            internal string m_sFrom, m_sTo, m_sParameter;
            internal bool m_bValue, m_bExitTime;
        }
        internal readonly List<StateDef> m_states = new List<StateDef>();
        internal readonly List<TransitionDef> m_transitions = new List<TransitionDef>();
        internal string m_sLayerName = "Base Layer";

        public RuntimeAnimatorController(string name) { this.name = name; }
        public RuntimeAnimatorController Layer(string layerName) { m_sLayerName = layerName; return this; }
        /// <summary>Adds a state; the first one is the default state.</summary>
        public RuntimeAnimatorController State(string stateName, float length = 1f, bool loop = false)
        {
            m_states.Add(new StateDef { m_sName = stateName, m_fLength = length, m_bLoop = loop });
            return this;
        }
        /// <summary>A transition; from null is "Any State". parameter: a trigger or bool name, or null for exit time.</summary>
        public RuntimeAnimatorController Transition(string from, string to, string parameter = null, bool value = true)
        {
            m_transitions.Add(new TransitionDef { m_sFrom = from, m_sTo = to, m_sParameter = parameter, m_bValue = value, m_bExitTime = parameter == null });
            return this;
        }
        public RuntimeAnimatorController Event(string stateName, float time, string functionName)
        {
            Find(stateName).m_events.Add(new KeyValuePair<float, string>(time, functionName));
            return this;
        }
        public RuntimeAnimatorController Behaviour<T>(string stateName) where T : StateMachineBehaviour
        {
            Find(stateName).m_behaviours.Add(typeof(T));
            return this;
        }
        internal StateDef Find(string stateName) { return m_states.First(s => s.m_sName == stateName); }
    }

    public class ScriptableObject : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_sLayer, m_sName;
        public int fullPathHash { get { return Animator.StringToHash(m_sLayer + "." + m_sName); } }
        public bool IsName(string name) { return name == m_sName || name == m_sLayer + "." + m_sName; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> m_triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<Type, StateMachineBehaviour> m_behaviours = new Dictionary<Type, StateMachineBehaviour>();
        [NonSerialized] RuntimeAnimatorController.StateDef m_state;
        [NonSerialized] float m_fTime;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetBool(string name, bool value) { m_bools[name] = value; }
        public bool GetBool(string name) { return m_bools.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { m_triggers.Add(name); }
        public void ResetTrigger(string name) { m_triggers.Remove(name); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (runtimeAnimatorController == null) return;
            // Only the part after the last dot is matched, and the layer argument is ignored. This
            // stub has one layer, while Unity plays the state on the layer that is given.
            string s = stateName.Substring(stateName.LastIndexOf('.') + 1);
            RuntimeAnimatorController.StateDef target = runtimeAnimatorController.m_states.FirstOrDefault(st => st.m_sName == s);
            if (target == null) { Debug.LogWarning("Animator.Play: state " + stateName + " not found"); return; }
            Enter(target, normalizedTime * target.m_fLength);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureState();
            if (m_state == null) return new AnimatorStateInfo { m_sLayer = "Base Layer", m_sName = "" };
            return Info();
        }

        AnimatorStateInfo Info()
        {
            return new AnimatorStateInfo { m_sLayer = runtimeAnimatorController.m_sLayerName, m_sName = m_state.m_sName };
        }

        void EnsureState()
        {
            if (m_state == null && runtimeAnimatorController != null && runtimeAnimatorController.m_states.Count > 0)
                Enter(runtimeAnimatorController.m_states[0], 0f);
        }

        IEnumerable<StateMachineBehaviour> Behaviours(RuntimeAnimatorController.StateDef st)
        {
            foreach (Type t in st.m_behaviours)
            {
                // One instance per behaviour type is kept for the whole Animator and is shared by
                // every state that lists that type; Unity creates a separate instance for each
                // state.
                if (!m_behaviours.TryGetValue(t, out StateMachineBehaviour b)) m_behaviours[t] = b = (StateMachineBehaviour)Activator.CreateInstance(t, true);
                yield return b;
            }
        }

        void Enter(RuntimeAnimatorController.StateDef st, float time)
        {
            if (m_state != null) foreach (StateMachineBehaviour b in Behaviours(m_state).ToArray()) b.OnStateExit(this, Info(), 0);
            m_state = st;
            m_fTime = time;
            foreach (StateMachineBehaviour b in Behaviours(st).ToArray()) b.OnStateEnter(this, Info(), 0);
        }

        /// <summary>One frame of animation (after Update, as the player does).</summary>
        internal void Tick()
        {
            EnsureState();
            if (m_state == null) return;
            RuntimeAnimatorController.StateDef st = m_state;
            float dt = Time.deltaTime;
            float from = m_fTime;
            m_fTime += dt;
            foreach (var ev in st.m_events.ToArray())
            {
                bool bHit = ev.Key > from && ev.Key <= m_fTime || from == 0 && ev.Key == 0 && dt > 0;
                if (st.m_bLoop && st.m_fLength > 0 && m_fTime >= st.m_fLength) bHit |= ev.Key <= m_fTime - st.m_fLength;
                if (bHit) { gameObject.SendMessage(ev.Value); if (m_bDestroyed || m_state != st) return; }
            }
            if (st.m_bLoop && st.m_fLength > 0 && m_fTime >= st.m_fLength) m_fTime -= st.m_fLength;
            foreach (StateMachineBehaviour b in Behaviours(st).ToArray()) b.OnStateUpdate(this, Info(), 0);
            if (m_state != st) return;
            foreach (RuntimeAnimatorController.TransitionDef t in runtimeAnimatorController.m_transitions)
            {
                if (t.m_sFrom != null && t.m_sFrom != st.m_sName || t.m_sTo == st.m_sName && t.m_sFrom == null) continue;
                bool bGo;
                // Exit time is fixed at the end of the state, so an exit-time transition never
                // fires from a looping state here; in Unity the exit time is configurable and also
                // applies to looping states.
                if (t.m_bExitTime) bGo = !st.m_bLoop && m_fTime >= st.m_fLength;
                else if (m_triggers.Contains(t.m_sParameter)) { bGo = true; m_triggers.Remove(t.m_sParameter); }
                else bGo = m_bools.ContainsKey(t.m_sParameter) && m_bools[t.m_sParameter] == t.m_bValue;
                // The switch happens at once, with no blend; Unity transitions have a duration.
                if (bGo) { Enter(runtimeAnimatorController.Find(t.m_sTo), 0f); return; }
            }
        }
    }
}
