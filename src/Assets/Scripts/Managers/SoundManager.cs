using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 사운드 로딩 (번들 "Sounds0") 과 음량 설정 저장
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static readonly string cMasterVolumePrefKey = "MasterVolume";
	private static readonly string cMusicVolumePrefKey = "MusicVolume";

	public string[] vPreLoadingSoundNames = { "BTN_CLICK", "BTN_VS" };

	private Dictionary<string, AudioClip> mSounds = new Dictionary<string, AudioClip>();

	private static SoundManager sMain;
	public static SoundManager main
	{
		get
		{
			if (sMain == null)
			{
				sMain = new GameObject("SoundManager").AddComponent<SoundManager>();
				DontDestroyOnLoad(sMain.gameObject);
			}
			return sMain;
		}
	}

	public float aMasterVolume { get { return PlayerPrefs.GetFloat(cMasterVolumePrefKey, 1f); } }
	public float aMusicVolume { get { return PlayerPrefs.GetFloat(cMusicVolumePrefKey, 1f); } }

	public void LoadPreLoadingSounds()
	{
		for (int i = 0; i < vPreLoadingSoundNames.Length; i++)
		{
			LoadSound(AssetManager.get.CreateAssetKey("Sounds0", vPreLoadingSoundNames[i]));
		}
	}

	public AudioClip LoadSound(AssetKey pAssetKey)
	{
		AudioClip lSound;
		if (!mSounds.TryGetValue(pAssetKey.ToString(), out lSound))
		{
			lSound = AssetManager.get.Load<AudioClip>(pAssetKey);
			mSounds[pAssetKey.ToString()] = lSound;
		}
		return lSound;
	}

	public void SetMasterVolume(float pVolume)
	{
		PlayerPrefs.SetFloat(cMasterVolumePrefKey, pVolume);
	}

	public void SetMusicVolume(float pVolume)
	{
		PlayerPrefs.SetFloat(cMusicVolumePrefKey, pVolume);
	}
}
