/*
 * Removes or deactivates its GameObject once play starts, so an object can stay visible in the
 * editor but not in the running game. On enable in play mode, it either acts at once or waits in a
 * coroutine. It then disables or destroys its own GameObject, as vOnPlayAction selects.
 */
using UnityEngine;
using System.Collections;

public class NonPlayObject : MonoBehaviour
{
    //----------------------------------------------------------------------
    public enum OnPlayAction
    {
        Disable,
        Destroy
    }
    //----------------------------------------------------------------------
    public float vActionDelay = 0.0f;
    public OnPlayAction vOnPlayAction = OnPlayAction.Destroy;

    public int vActionFrameCount = 1;
    //----------------------------------------------------------------------
    void OnEnable()
    {
        if (Application.isPlaying == true)
        {
            // It acts at once only when both the delay and the frame count are 0 or less. With the
            // defaults (0 s, 1 frame), it waits one frame.
            if (vActionDelay > 0.0f || vActionFrameCount > 0)
            {
                StartCoroutine(_ProcessActionAfterDelay());
            }
            else
            {
                _ProcessAction();
            }
        }
    }

    private IEnumerator _ProcessActionAfterDelay()
    {
        // A positive delay takes precedence, and the frame count is then ignored. For example, a
        // delay of 0.5 with 3 frames waits 0.5 s only.
        if (vActionDelay > 0.0f)
        {
            yield return new WaitForSeconds(vActionDelay);
        }
        else if (vActionFrameCount > 0)
        {
            for (int iFrame = 0; iFrame < vActionFrameCount; iFrame++)
            {
                yield return null;
            }
        }

        _ProcessAction();
    }

    private void _ProcessAction()
    {
        switch (vOnPlayAction)
        {
            case OnPlayAction.Disable:
                gameObject.SetActive(false);
                break;
            case OnPlayAction.Destroy:
                // The whole GameObject is destroyed, with the destruction carried out after the
                // current update.
                DestroyObject(gameObject);
                break;
        }
    }
    //----------------------------------------------------------------------
}
