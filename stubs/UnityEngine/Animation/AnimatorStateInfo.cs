// Stand-in for UnityEngine's AnimatorStateInfo (what GetCurrentAnimatorStateInfo reports).
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly int m_FullPath;

		internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float normalizedTime)
		{
			this.shortNameHash = shortNameHash;
			m_FullPath = fullPathHash;
			this.normalizedTime = normalizedTime;
		}

		public int shortNameHash { get; }
		public float normalizedTime { get; }

		// Matches the state's short name or its "Layer.State" path.
		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return shortNameHash != 0 && (hash == shortNameHash || hash == m_FullPath);
		}
	}
}
