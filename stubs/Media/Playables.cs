// Stand-in for Unity's UnityEngine.Playables and UnityEngine.Timeline, written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    using UnityEngine.Timeline;

    public enum DirectorUpdateMode { GameTime }

    /// <summary>
    /// Plays its asset: while playing, time advances by Time.deltaTime in Update and playback stops
    /// at duration (time stays there). Each frame it plays, the clips of a timeline's tracks active at
    /// the new time get ProcessFrame with their track's binding. Stop rewinds to 0. Tests read playing and bindings.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        internal bool playing;
        internal readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        readonly PlayableGraph graph = PlayableGraph.Create();
        readonly Dictionary<TimelineClip, Playable> playables = new Dictionary<TimelineClip, Playable>();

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
            if (!(playableAsset is TimelineAsset timeline))
                return;
            foreach (var output in timeline.outputs)
            {
                var track = (TrackAsset)output.sourceObject;
                bindings.TryGetValue(track, out var binding);
                foreach (var clip in track.clips.Where(c => time >= c.start && time < c.start + c.duration))
                {
                    if (!playables.TryGetValue(clip, out var playable))
                        playables[clip] = playable = ((PlayableAsset)clip.asset).CreatePlayable(graph, gameObject);
                    playable.behaviour?.ProcessFrame(playable, new FrameData(), binding);
                }
            }
        }
    }

    /// <summary>An asset that makes a playable; one that plays nothing by itself makes an empty one.</summary>
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0;

        public virtual Playable CreatePlayable(PlayableGraph graph, GameObject owner) => new Playable();
    }

    /// <summary>Frame timing handed to ProcessFrame; nothing reads it here.</summary>
    public struct FrameData { }

    /// <summary>Script run by a ScriptPlayable.</summary>
    public abstract class PlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    /// <summary>A playable running a new T.</summary>
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        T behaviour;

        public static ScriptPlayable<T> Create(PlayableGraph graph) => new ScriptPlayable<T> { behaviour = new T() };

        public T GetBehaviour() => behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable { behaviour = playable.behaviour };
    }

    /// <summary>One output of a timeline: its track's name and the track.</summary>
    public struct PlayableBinding
    {
        public string streamName { get; internal set; }
        public Object sourceObject { get; internal set; }
    }

    /// <summary>A node of a graph; the stand-in holds the clip or the behaviour it plays.</summary>
    public struct Playable
    {
        internal AnimationClip clip;
        internal PlayableBehaviour behaviour;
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

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type type;

        public TrackClipTypeAttribute(Type type) => this.type = type;
    }

    /// <summary>A clip on a track: its asset plays from start for duration seconds.</summary>
    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        public Object asset { get; set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        internal readonly List<TimelineClip> clips = new List<TimelineClip>();

        /// <summary>Adds a clip of a type the track's TrackClipType names, after its last clip, lasting the asset's duration.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var allowed = GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true);
            if (!allowed.Any(a => ((TrackClipTypeAttribute)a).type.IsAssignableFrom(typeof(T))))
                throw new InvalidOperationException($"Clips of type {typeof(T)} are not allowed on {GetType()}");
            var asset = ScriptableObject.CreateInstance<T>();
            var start = clips.Select(c => c.start + c.duration).DefaultIfEmpty().Max();
            var clip = new TimelineClip { start = start, duration = asset.duration, asset = asset };
            clips.Add(clip);
            return clip;
        }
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
