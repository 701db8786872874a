// Stand-in for Unity's UnityEngine.Playables and UnityEngine.Timeline, written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode { GameTime }

    /// <summary>
    /// Plays its asset: while playing, time advances by Time.deltaTime in Update and playback stops
    /// at duration (time stays there). Stop rewinds to 0. Tests read playing and bindings.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        internal bool playing;
        internal readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();

        public PlayableAsset playableAsset { get; set; }
        public double time { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;

        public event Action<PlayableDirector> played;

        /// <summary>Starts over when time is at the end; fires played when it was not playing.</summary>
        public void Play()
        {
            if (time >= duration)
                time = 0;
            if (playing)
                return;
            playing = true;
            played?.Invoke(this);
        }

        public void Stop()
        {
            playing = false;
            time = 0;
        }

        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;

        void Update()
        {
            if (!playing)
                return;
            time += Time.deltaTime;
            if (time >= duration)
            {
                time = duration;
                playing = false;
            }
        }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0;
    }

    /// <summary>One output of a timeline: its track's name and the track.</summary>
    public struct PlayableBinding
    {
        public string streamName { get; internal set; }
        public Object sourceObject { get; internal set; }
    }

    /// <summary>A node of a graph; the stand-in holds the clip it plays.</summary>
    public struct Playable
    {
        internal AnimationClip clip;
    }

    /// <summary>A graph of outputs fed by playables. Playing it gives each Animator output its clip (Animator.graphClip).</summary>
    public struct PlayableGraph
    {
        internal sealed class Data
        {
            internal readonly List<OutputData> outputs = new List<OutputData>();
            internal DirectorUpdateMode mode;
            internal bool playing;
        }

        internal Data data;

        public static PlayableGraph Create() => new PlayableGraph { data = new Data() };

        public void SetTimeUpdateMode(DirectorUpdateMode value) => data.mode = value;

        public void Play()
        {
            data.playing = true;
            foreach (var output in data.outputs)
                if (output.target is Animator animator && output.source.clip != null)
                    animator.graphClip = output.source.clip;
        }

        public void Destroy()
        {
            if (data == null || !data.playing)
                return;
            data.playing = false;
            foreach (var output in data.outputs)
                if (output.target is Animator animator && animator.graphClip == output.source.clip)
                    animator.graphClip = null;
        }
    }

    public interface IPlayableOutput { }

    internal sealed class OutputData
    {
        internal string name;
        internal Object target;
        internal Playable source;
    }

    internal interface IOutputData
    {
        OutputData Data { get; }
    }

    public struct PlayableOutput : IPlayableOutput, IOutputData
    {
        internal OutputData data;

        OutputData IOutputData.Data => data;

        internal static PlayableOutput Create(PlayableGraph graph, string name, Object target)
        {
            var output = new PlayableOutput { data = new OutputData { name = name, target = target } };
            graph.data.outputs.Add(output.data);
            return output;
        }
    }

    public static class PlayableOutputExtensions
    {
        public static void SetSourcePlayable<U>(this U output, Playable value) where U : struct, IPlayableOutput
        {
            ((IOutputData)output).Data.source = value;
        }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;

        public TrackBindingTypeAttribute(Type type) => this.type = type;
    }

    public abstract class TrackAsset : PlayableAsset
    {
    }

    /// <summary>Tracks in order; a host adds them with CreateTrack and sets fixedDuration.</summary>
    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> tracks = new List<TrackAsset>();

        /// <summary>Seconds the timeline lasts.</summary>
        public double fixedDuration { get; set; }

        public override double duration => fixedDuration;

        public IEnumerable<PlayableBinding> outputs
        {
            get
            {
                foreach (var track in tracks)
                    yield return new PlayableBinding { streamName = track.name, sourceObject = track };
            }
        }

        public TrackAsset GetOutputTrack(int index) => tracks[index];

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            var track = new T { name = name };
            tracks.Add(track);
            return track;
        }
    }
}
