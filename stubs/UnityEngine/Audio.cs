// Stand-in for UnityEngine.AudioSource, AudioClip, ParticleSystem and ParticleEmitter: their state only; nothing sounds
// or is emitted. A clip plays for its length unless it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		float startTime;
		bool playing;

		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public float volume { get; set; } = 1f;

		public bool isPlaying
		{
			get { return playing && (loop || clip == null || Time.time < startTime + clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
	}
}
