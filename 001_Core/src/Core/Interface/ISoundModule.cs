/*
 * Sound module contract in which sound banks are loaded through the PreloadSoundBank enumerator
 * and released with UnloadSoundBank. Sounds are started through four PlaySound overloads that
 * differ only in where the sound is placed, and volume modifiers are stored as plain ints for each
 * ESoundType.
 */
using System;
using System.Collections;
using Core.DataTypes;
using Modules.Sound;
using UnityEngine;

namespace Core.Interface
{
	interface ISoundModule : IBaseModule, IDisposable
	{
		event Action OnPlayingSoundUpdated;
		int GetVolumeModifier(ESoundType type);
		void SetVolumeModifier(ESoundType type, int modifier);
		/// <summary>
		/// Returns an IEnumerator, so the caller has to drive it, for example with StartCoroutine
		/// or a yield return inside another coroutine.
		/// </summary>
		IEnumerator PreloadSoundBank(SoundBankId bankId);
		void UnloadSoundBank(SoundBankId bankId);
		SoundObject PlaySound(Transform parent, string childName, SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null);
		SoundObject PlaySound(Transform parent, SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null);
		SoundObject PlaySound(Vector3 position, SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null);
		SoundObject PlaySound(SoundId soundId, SoundArguments args = null, Action<SoundObject> onSoundReady = null);
		void StopSoundGroup(SoundId soundId);
		void FadeOutSoundGroup(SoundId soundId, float fadeOutTime);
		void UpdatePlayingSounds();
	}
}
