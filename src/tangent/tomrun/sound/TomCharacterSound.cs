using UnityEngine;

namespace tangent.tomrun.sound
{
	/// <summary>
	/// One character's voice: the cries on a collision and on a jump.
	/// </summary>
	public class TomCharacterSound : MonoBehaviour
	{
		public AudioSource i_audioVoice;
		public AudioClip i_clipCollision;
		public AudioClip i_clipJump;

		public void PlayCollision()
		{
			Play(i_clipCollision);
		}

		public void PlayJump()
		{
			Play(i_clipJump);
		}

		void Play(AudioClip clip)
		{
			if (SoundManager.Instance.IsEffectSound)
			{
				i_audioVoice.clip = clip;
				i_audioVoice.Play();
			}
		}
	}
}
