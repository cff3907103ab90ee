/*
 * Hides a list of objects on Awake. Each time this component is enabled, it shows them one by one,
 * vIntervalTime seconds apart.
 */
using UnityEngine;

public class IntervalActive : MonoBehaviour
{
    //----------------------------------------------------------------------
    public GameObject[] vActiveObjects;
    public float vIntervalTime = 0.5f;
    //----------------------------------------------------------------------
    void Awake()
    {
        for (int iObj = 0; iObj < vActiveObjects.Length; iObj++)
        {
            vActiveObjects[iObj].SetActive(false);
        }
    }

    void OnEnable()
    {
        StartCoroutine(_OnStartActive());
    }

    /// <summary>
    /// Unity stops this object's coroutines when its GameObject is deactivated. A sequence cut
    /// short is not resumed, objects already shown stay active, and the next enable starts from the
    /// first object again.
    /// </summary>
    void OnDisable()
    {

    }
    //----------------------------------------------------------------------
    private System.Collections.IEnumerator _OnStartActive()
    {
        // The first object appears one frame after OnEnable, not during it.
        yield return null;

        for (int iObj = 0; iObj < vActiveObjects.Length; iObj++)
        {
            vActiveObjects[iObj].SetActive(true);
            yield return new WaitForSeconds(vIntervalTime);
        }
    }
    //----------------------------------------------------------------------
}
