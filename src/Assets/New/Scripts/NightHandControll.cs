/*
 * Plays a numbered finger animation by giving that Animator layer full weight and firing the
 * trigger "Finger" plus the index.
 */
using UnityEngine;

public class NightHandControll : MonoBehaviour
{
    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void InputEvent(int index)
    {
        Debug.Log("InputEvent() index=" + index);
        anim.SetLayerWeight(index, 1f);
        anim.SetTrigger("Finger" + index.ToString());
    }
}
