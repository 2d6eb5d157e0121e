// Stand-in for UnityEngine's Animator: named states and parameters without clips; a state's time runs
// with the game time (each state lasts 1 s at speed 1), and there are no animation events.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const string BaseLayer = "Base Layer";

		// Known states (short name hash -> name) and the state each one moves on to when it has run once:
		// like the engine's controller asset, copies of the animator share them.
		internal sealed class Controller : Object
		{
			internal readonly Dictionary<int, string> states = new Dictionary<int, string>();
			internal readonly Dictionary<int, string> exits = new Dictionary<int, string>();
		}

		[SerializeField] Controller m_Controller;
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		string state;
		float stateTime, since;  // normalized time when the state's clock last changed, and the game time then
		float m_speed = 1f;

		public float speed
		{
			get { return m_speed; }
			set { stateTime = Now(); since = Time.time; m_speed = value; }
		}

		// Host: declares a state of the controller, optionally with the state it goes on to after one run.
		public void AddState(string name, string next = null)
		{
			if (m_Controller == null) m_Controller = new Controller();
			m_Controller.states[StringToHash(name)] = name;
			if (next != null)
			{
				AddState(next);
				m_Controller.exits[StringToHash(name)] = next;
			}
		}

		public bool HasState(int layerIndex, int stateID)
		{
			return layerIndex == 0 && m_Controller != null && m_Controller.states.ContainsKey(stateID);
		}

		public int GetLayerIndex(string layerName) { return layerName == BaseLayer ? 0 : -1; }

		// A negative-infinity time keeps the time of the state already playing, else starts at 0.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (stateName == null || layer > 0) return;
			AddState(stateName);
			Advance();
			float keep = stateName == state ? Now() : 0f;
			state = stateName;
			stateTime = float.IsNegativeInfinity(normalizedTime) ? keep : normalizedTime;
			since = Time.time;
		}

		// Switches at once: the transition time is not modelled.
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTimeOffset);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (layerIndex != 0 || state == null) return default(AnimatorStateInfo);
			Advance();
			return new AnimatorStateInfo(StringToHash(state), StringToHash(BaseLayer + "." + state), Now());
		}

		void Advance()
		{
			string next;
			while (state != null && Now() >= 1f && m_Controller.exits.TryGetValue(StringToHash(state), out next))
			{
				stateTime = Now() - 1f;
				since = Time.time;
				state = next;
			}
		}

		float Now() { return stateTime + (Time.time - since) * m_speed; }

		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }

		// There is no IK pass here, so the look-at goal has nothing to act on.
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight) { }

		// The engine's hash: CRC-32 of the UTF-8 name.
		public static int StringToHash(string name)
		{
			return (int)System.IO.Hashing.Crc32.HashToUInt32(System.Text.Encoding.UTF8.GetBytes(name ?? ""));
		}
	}
}
