using UnityEngine;

// 스테이지 진행 상태별 BGM
public class StagePlay : MonoBehaviour
{
    public Stage vStage;
    public AssetInfo vTimeUpBgmAssetInfo = new AssetInfo("Bgm/TimeUp", "Sounds0");
    public AudioClip vTimeUpGameOverAudioClip;
    public AudioClip vFlameTouchGameOverAudioClip;

    public void PlayBgm(AssetKey pBgmAssetKey)
    {
        if (pBgmAssetKey == null)
        {
            pBgmAssetKey = GameConfig.@get.aDefaultBgmAssetKey;
        }

        AudioSource lAudioSource = vStage.vBgmAudioSource;
        lAudioSource.Stop();
        lAudioSource.clip = SoundManager.main.LoadSound(pBgmAssetKey);
        lAudioSource.loop = true;
        lAudioSource.Play();
    }

    public void PlayGameOverBgm(JumpPlayer.GameOverState pGameOverState)
    {
        AudioSource lAudioSource = vStage.vBgmAudioSource;
        lAudioSource.Stop();

        AudioClip lAudioClip = (pGameOverState == JumpPlayer.GameOverState.TimeUp) ? vTimeUpGameOverAudioClip : vFlameTouchGameOverAudioClip;
        if (lAudioClip != null)
        {
            lAudioSource.clip = lAudioClip;
            lAudioSource.loop = false;
            lAudioSource.Play();
        }
    }
}
