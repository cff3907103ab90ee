using UnityEngine;

// 스킬 터치 입력 패널: 패널이 켜져 있는 동안 터치 횟수를 센다
public class StageTouchInput : MonoBehaviour
{
    public int vMaxInputCount;

    public int aTouchCount { get; private set; }

    private void OnEnable()
    {
        aTouchCount = 0;
    }

    public void OnPress(bool pIsPressed)
    {
        if (pIsPressed && aTouchCount < vMaxInputCount)
        {
            ++aTouchCount;
        }
    }
}
