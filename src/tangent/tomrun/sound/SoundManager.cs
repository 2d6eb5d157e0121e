using UnityEngine;
using System;
using tangent.tomrun.constant;
using tangent.tomrun.data;

namespace tangent.tomrun.sound
{
	/// <summary>
	/// Plays the background music and the named sound effects, each effect on its own source so
	/// it can be stopped. Music and effects each have an on/off switch kept in PlayerPrefs.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		public enum EFFECT
		{
			Button,
			Start,
			Revival,
			Coin,
			ItemGet,
			Crush,
			Slam,
			BikeSlam,
			BikeJump,
			ShoesJump,
			ShoesRun,
			Roll,
			BikeRoll,
			Sidestep,
			BikeSidestep,
			BoxCrush,
			BoxOpen,
			ScoreCounting,
			Tada,
		}

		public static SoundManager Instance;

		public AudioClip i_clipBGM;
		public AudioClip[] i_aclipEffect;			// by EFFECT

		public TomCharacterSound[] characters;		// by character ID

		AudioSource m_audioBGM;
		AudioSource[] m_audioEffect;

		void Awake()
		{
			Instance = this;

			m_audioBGM = gameObject.AddComponent<AudioSource>();
			m_audioBGM.clip = i_clipBGM;
			m_audioBGM.loop = true;

			m_audioEffect = new AudioSource[Enum.GetValues(typeof(EFFECT)).Length];
			for (int i = 0; i < m_audioEffect.Length; ++i)
			{
				m_audioEffect[i] = gameObject.AddComponent<AudioSource>();
				if (i_aclipEffect != null && i < i_aclipEffect.Length)
				{
					m_audioEffect[i].clip = i_aclipEffect[i];
				}
			}
		}

		void Start()
		{
			StartBGM();
		}

		public bool IsBGMSound
		{
			get { return IsOn(PlayerPrefsKey.BGM_SOUND_ON); }
		}

		public bool IsEffectSound
		{
			get { return IsOn(PlayerPrefsKey.EFFECT_SOUND_ON); }
		}

		bool IsOn(string strKey)
		{
			// On until the player turns it off.
			return !PlayerPrefsManager.Instance.HasKey(strKey) || PlayerPrefsManager.Instance.GetBool(strKey);
		}

		public void SwitchBGM()
		{
			PlayerPrefsManager.Instance.SetInt(PlayerPrefsKey.BGM_SOUND_ON, IsBGMSound ? PlayerPrefsValue.FALSE : PlayerPrefsValue.TRUE);
			if (IsBGMSound)
			{
				StartBGM();
			}
			else
			{
				StopBGM();
			}
		}

		public void SwitchEffectSound()
		{
			PlayerPrefsManager.Instance.SetInt(PlayerPrefsKey.EFFECT_SOUND_ON, IsEffectSound ? PlayerPrefsValue.FALSE : PlayerPrefsValue.TRUE);
			if (!IsEffectSound)
			{
				foreach (AudioSource source in m_audioEffect)
				{
					source.Stop();
				}
			}
		}

		public void StartBGM()
		{
			if (IsBGMSound && !m_audioBGM.isPlaying)
			{
				m_audioBGM.Play();
			}
		}

		public void StopBGM()
		{
			m_audioBGM.Stop();
		}

		/// <summary>
		/// Pitch of the music (slow motion lowers it).
		/// </summary>
		public void ChangePitch(float pitch)
		{
			m_audioBGM.pitch = pitch;
		}

		public void PlayEffect(EFFECT effect, float pitch = 1f)
		{
			if (IsEffectSound)
			{
				AudioSource source = m_audioEffect[(int)effect];
				source.pitch = pitch;
				source.Play();
			}
		}

		public void StopEffect(EFFECT effect)
		{
			m_audioEffect[(int)effect].Stop();
		}
	}
}
