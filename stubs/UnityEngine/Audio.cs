// Stand-in for UnityEngine: AudioSource and AudioClip (nothing is heard; each play is traced "sound <clip name>")
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; }
	}

	public class AudioSource : Behaviour {
		bool playing;
		float startTime;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool isPlaying => playing && clip && (loop || Time.time < startTime + clip.length);
		public void Play() {
			if (!clip) return;
			playing = true;
			startTime = Time.time;
			EngineHost.trace("sound " + clip.name);
		}
		public void Stop() => playing = false;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) {
			if (clip) EngineHost.trace("sound " + clip.name);
		}
	}
}
