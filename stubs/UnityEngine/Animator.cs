// Stand-in for UnityEngine.Animator and AnimatorStateInfo: bool parameters and the state playing, whose normalized time
// advances each frame at speed over the state's length (one second unless the host gives it another).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public readonly Dictionary<string, float> stateLengths = new Dictionary<string, float>();
		public string state = string.Empty;
		public float normalizedTime;
		public float speed = 1f;

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void Play(string stateName)
		{
			state = stateName;
			normalizedTime = 0f;
		}

		public void ForceStateNormalizedTime(float normalizedTime)
		{
			this.normalizedTime = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = normalizedTime };
		}

		internal void Advance()
		{
			float length;
			if (enabled)
			{
				normalizedTime += Time.deltaTime * speed / (stateLengths.TryGetValue(state, out length) ? length : 1f);
			}
		}
	}
}
