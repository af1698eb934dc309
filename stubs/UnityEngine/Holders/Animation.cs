// Stands in for Unity's legacy Animation, AnimationClip and AnimationState: plain holders of clips and their play time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		AnimationClip m_Clip;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null) AddClip(value, value.name); } }

		public void AddClip(AnimationClip c, string newName)
		{
			m_States[newName] = new AnimationState { clip = c, name = newName };
		}
		public AnimationState this[string name] { get { AnimationState s; m_States.TryGetValue(name, out s); return s; } }
		/// <summary>
		/// Empty in this stub. Unity's Sample applies the current animation states to the object,
		/// but here nothing is posed.
		/// </summary>
		public void Sample() { }
	}
}
