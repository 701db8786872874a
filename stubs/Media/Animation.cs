// Stand-in for Unity's UnityEngine (Animator, AnimationClip) and UnityEngine.Animations, written for this project's scripts; not Unity's code.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    /// <summary>
    /// Keeps what it is told: parameters, triggers (set until ResetTrigger) and the last played state.
    /// It runs no state machine. Tests read the internal members.
    /// </summary>
    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal HashSet<string> triggers = new HashSet<string>();
        /// <summary>Last state given to Play, with its layer and normalized time.</summary>
        internal string state;
        internal int stateLayer;
        internal float stateTime;
        /// <summary>The clip a playing PlayableGraph drives this Animator with.</summary>
        internal AnimationClip graphClip;

        // Runtime parameters are not copied by Instantiate in Unity: a clone starts fresh.
        void Awake()
        {
            bools = new Dictionary<string, bool>();
            floats = new Dictionary<string, float>();
            triggers = new HashSet<string>();
            state = null;
            graphClip = null;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = stateName;
            stateLayer = layer;
            stateTime = normalizedTime;
        }

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; settable so a host can make clips.</summary>
        public float length { get; set; }
    }
}

namespace UnityEngine.Animations
{
    public struct AnimationPlayableOutput : IPlayableOutput, IOutputData
    {
        PlayableOutput output;

        OutputData IOutputData.Data => output.data;

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            return new AnimationPlayableOutput { output = PlayableOutput.Create(graph, name, target) };
        }
    }

    public struct AnimationClipPlayable
    {
        AnimationClip clip;

        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip) => new AnimationClipPlayable { clip = clip };

        public static implicit operator Playable(AnimationClipPlayable playable) => new Playable { clip = playable.clip };
    }
}
