using System.Collections;
using UnityEngine;

public class OptionManager : MonoBehaviour {

    public GameObject pushOnInfo;
    public GameObject pushOffInfo;
    public float infoDuration = 2f;

    public void ShowPushInfo(bool isOn)
    {
        StopAllCoroutines();
        StartCoroutine(_ShowPushInfo(isOn ? pushOnInfo : pushOffInfo));
    }

    IEnumerator _ShowPushInfo(GameObject target)
    {
        pushOnInfo.SetActive(false);
        pushOffInfo.SetActive(false);
        target.SetActive(true);
        yield return new WaitForSeconds(infoDuration);
        target.SetActive(false);
    }
}
