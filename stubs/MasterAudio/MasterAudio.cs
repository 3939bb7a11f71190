// Stand-in for the MasterAudio sound library: playing a sound group logs its name; nothing is
// heard, and nothing is logged while the master volume is 0.
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio {
	public class SoundGroupAttribute : Attribute { }

	public class MasterAudio {
		public static float MasterVolumeLevel = 1;
		public static float PlaylistMasterVolume = 1;

		public static void PlaySoundAndForget(string sType) {
			if (MasterVolumeLevel > 0 && !string.IsNullOrEmpty(sType)) Debug.Log("Sound: " + sType);
		}
	}
}
