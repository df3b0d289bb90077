/*
 * Mutes this object's AudioSource on Awake when sound effects are disabled.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	void Awake()
	{
		if(!SoundSystem.GetInstance().IsEnableSoundEffect)
		{
			audio.mute = true;
		}
		else
		{
			audio.mute = false;
		}
	}
}
