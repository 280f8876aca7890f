// Stand-in for Unity's audio (UnityEngine): clips with a length and sources that remember what they
// play, plainly, written from how the game's scripts call them. No sound is made; Host.Heard lists it.
namespace UnityEngine
{
	/// <summary>A sound asset: a name and a length.</summary>
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>A speaker: plays one clip (and one-shots) for the clip's length.</summary>
	public class AudioSource : Behaviour
	{
		float _volume = 1f, _pan;
		float endTime = -1f;
		public AudioClip clip { get; set; }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01 (value); } }
		public float panStereo { get { return _pan; } set { _pan = Mathf.Clamp (value, -1f, 1f); } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get { return endTime >= 0 && (loop || Time.time < endTime); } }
		/// <summary>Stand-in only (not Unity): the volumeScale of the last PlayOneShot heard.</summary>
		public float lastOneShotVolume { get; private set; }

		bool Playable (AudioClip c)
		{
			if (!isActiveAndEnabled) {
				Debug.LogWarning ("Can not play a disabled audio source");
				return false;
			}
			Host.Heard.Add (name + ": " + (c != null ? c.name : "null"));
			return true;
		}
		public void Play ()
		{
			if (Playable (clip) && clip != null) endTime = Time.time + clip.length;
		}
		public void PlayOneShot (AudioClip clip, float volumeScale = 1f) { if (Playable (clip)) lastOneShotVolume = volumeScale; }
		public void Stop () { endTime = -1f; }
		internal bool woken;
		/// <summary>Play On Awake: when the object first runs in a scene, is instantiated, or the source is enabled again.</summary>
		internal void Wake () { woken = true; if (playOnAwake && clip != null && isActiveAndEnabled) Play (); }
		internal override void OnEnabledChanged () { if (!enabled) Stop (); else if (woken) Wake (); }
	}
}
