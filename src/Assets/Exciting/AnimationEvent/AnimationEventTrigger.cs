/*
 * Relays animation events to another GameObject. Unity animation events call the two public
 * methods, and each passes its float argument on by SendMessage to the method name set on
 * vListener.
 */
using UnityEngine;

public class AnimationEventTrigger : MonoBehaviour
{
    //----------------------------------------------------------------------
    public GameObject vListener;
    public string vAnimationCompletedMethod = "OnAnimationCompleted";
    public string vAnimationEventTriggeredMethod = "OnAnimationEventTriggered";
    //----------------------------------------------------------------------
    public void AnimationCompleted(float pEventValue)
    {
        // vListener must be assigned. SendMessage by default requires a receiver, so Unity logs an
        // error if no component on vListener has a method with this name.
        vListener.SendMessage(vAnimationCompletedMethod, pEventValue);
    }

    public void AnimationEventTriggered(float pEventValue)
    {
        vListener.SendMessage(vAnimationEventTriggeredMethod, pEventValue);
    }
    //----------------------------------------------------------------------
}
