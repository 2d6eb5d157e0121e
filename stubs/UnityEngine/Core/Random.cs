// Stand-in for UnityEngine's Random (engine not available here): xorshift128, seedable, repeatable.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State s_State;

		/// <summary>
		/// Every run here starts from seed 0, so the same sequence comes back each time unless
		/// InitState is called. Unity seeds its generator with a different value at each start.
		/// There is also no public state property here to save or restore the State, as Unity's
		/// Random.state allows.
		/// </summary>
		static Random() { InitState(0); }

		public static void InitState(int seed)
		{
			uint s = (uint)seed;
			s_State.s0 = s;
			s_State.s1 = s_State.s0 * 1812433253u + 1u;
			s_State.s2 = s_State.s1 * 1812433253u + 1u;
			s_State.s3 = s_State.s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s_State.s0 ^ (s_State.s0 << 11);
			s_State.s0 = s_State.s1; s_State.s1 = s_State.s2; s_State.s2 = s_State.s3;
			s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
			return s_State.s3;
		}

		public static float value => (Next() & 0x7FFFFFu) / 8388607f;

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive < maxExclusive) return (int)(minInclusive + Next() % (uint)((long)maxExclusive - minInclusive));
			return (int)(minInclusive - Next() % (uint)((long)minInclusive - maxExclusive));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
