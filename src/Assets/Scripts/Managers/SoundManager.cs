using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 사운드 로딩 (번들 "Sounds0") 과 음량 설정: 전체 음량은 씬의 모든 AudioSource 에, 배경음 음량은 BGM AudioSource 에 적용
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

	void Awake()
	{
		SceneManager.sceneLoaded += _OnSceneLoaded;
		_ApplyVolumes();
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= _OnSceneLoaded;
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
		_ApplyVolumes();
	}

	public void SetMusicVolume(float pVolume)
	{
		PlayerPrefs.SetFloat(cMusicVolumePrefKey, pVolume);
		_ApplyVolumes();
	}

	void _OnSceneLoaded(Scene pScene, LoadSceneMode pMode)
	{
		_ApplyVolumes();
	}

	// BGM: 스테이지의 vBgmAudioSource, 로비의 vLobbyBgmAudioSource
	void _ApplyVolumes()
	{
		foreach (AudioSource lSource in FindObjectsOfType<AudioSource>())
		{
			lSource.volume = aMasterVolume;
		}
		Stage lStage = FindObjectOfType<Stage>();
		AudioSource lBgm = (lStage != null) ? lStage.vBgmAudioSource : (LobbyClassBridge.lobbyControl != null) ? LobbyClassBridge.lobbyControl.vLobbyBgmAudioSource : null;
		if (lBgm != null)
		{
			lBgm.volume = aMasterVolume * aMusicVolume;
		}
	}
}
