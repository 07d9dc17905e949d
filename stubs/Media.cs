// Stand-in for the Unity engine: Animator with the states its controller asset would give, AudioSource
// and AudioClip, and UnityEngine.UI.Text. Nothing is drawn or heard; each keeps what it would show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => name == state;
    }

    public class Animator : Component
    {
        class State
        {
            public string name, parameter;
            public object value;
            public float exitTime;
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        List<State> states = new List<State>();
        State current;
        float playedTime;

        /// <summary>
        /// Adds a state, as the controller asset holds it: the animator goes to it when parameter
        /// has value, once the current state has played its exit time. The first state is the entry.
        /// </summary>
        public void AddState(string name, string parameter, object value, float exitTime = 0)
        {
            states.Add(new State { name = name, parameter = parameter, value = value, exitTime = exitTime });
            current ??= states[0];
        }

        public string stateName => current?.name;
        public IReadOnlyDictionary<string, object> Parameters => parameters;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(current?.name);

        bool Leads(State s) => Equals(parameters.TryGetValue(s.parameter, out object v) ? v : Activator.CreateInstance(s.value.GetType()), s.value);

        internal void Step()
        {
            playedTime += Time.deltaTime;
            if (current == null || Leads(current) || playedTime < current.exitTime)
                return;
            State next = states.Find(Leads);
            if (next != null)
            {
                current = next;
                playedTime = 0;
            }
        }

        internal override Component Clone()
        {
            var clone = (Animator)MemberwiseClone();
            clone.parameters = new Dictionary<string, object>(parameters);
            clone.states = new List<State>(states);
            return clone;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// The clip that Play or PlayOneShot played last.
        /// </summary>
        public AudioClip lastPlayed;
        public void Play() => lastPlayed = clip;
        public void PlayOneShot(AudioClip oneShot) => lastPlayed = oneShot;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
