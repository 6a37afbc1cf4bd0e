using System;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.MonoBehaviour
{
	/// <summary>
	/// Plays the effects once and the music looped, each through its own AudioSource.
	/// </summary>
	public class AudioPlayer : Engine
	{
		public AudioSource EffectsSource;
		public AudioSource MusicSource;

		public Volume VolumeEffects
		{
			set { EffectsSource.volume = EnumHelper.GetEnumDescription(value); }
		}

		public Volume VolumeMusic
		{
			set { MusicSource.volume = EnumHelper.GetEnumDescription(value); }
		}

		public void PlayEffect(AudioEffect audioEffect)
		{
			EffectsSource.PlayOneShot(Load(EnumHelper.GetEnumDescription(audioEffect)));
		}

		/// <summary>
		/// Plays one of the tracks, chosen at random, looped.
		/// </summary>
		public void PlayMusic()
		{
			var track = (AudioTrack)new CryptoRandom().Next(Enum.GetValues(typeof(AudioTrack)).Length);
			MusicSource.clip = Load(EnumHelper.GetEnumDescription(track));
			MusicSource.loop = true;
			MusicSource.Play();
		}

		private static AudioClip Load(string path)
		{
			return (AudioClip)Resources.Load(path, typeof(AudioClip));
		}
	}
}
