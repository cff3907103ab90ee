using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 푸시 수신 동의 결과 안내 (동의 여부와 날짜)
/// </summary>
public class PushStateInfo : MonoBehaviour
{
    public Text vStateText;

    public void Init(bool pIsPushAllowed)
    {
        gameObject.SetActive(true);
        vStateText.text = string.Format(pIsPushAllowed ? "{0} 푸시 알림 수신에 동의하셨습니다." : "{0} 푸시 알림 수신을 거부하셨습니다.", System.DateTime.Now.ToString("yyyy.MM.dd"));
    }
}
