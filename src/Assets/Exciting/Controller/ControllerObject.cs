/*
 * Base class for controllers that hold a unique id only while active. Awake calls OnNewController
 * once. Start and every later OnEnable call OnStartController, which assigns the next id.
 * OnDisable after Start calls OnStopController, which clears the id to 0. mIsStarted stops the
 * first OnEnable, which runs before Start, from starting the controller twice.
 */
using UnityEngine;

public class ControllerObject : MonoBehaviour, IGuidObject
{
    //----------------------------------------------------------------------
    private static uint cGuidGenerator = 0;
    //----------------------------------------------------------------------
    private bool mIsStarted;
    private uint mGuid;
    //----------------------------------------------------------------------
    public uint aGuid
    {
        get
        {
            return mGuid;
        }
    }
    //----------------------------------------------------------------------
    void Awake()
    {
        mIsStarted = false;
        OnNewController();
    }

    void Start()
    {
        mIsStarted = true;
        OnStartController();
    }

    void OnEnable()
    {
        if (mIsStarted == true)
        {
            OnStartController();
        }
    }

    void OnDisable()
    {
        if (mIsStarted == true)
        {
            OnStopController();
        }
    }
    //----------------------------------------------------------------------
    protected virtual void OnNewController()
    {
    }

    protected virtual void OnStartController()
    {
        // Overrides must call this base method to get an id. A re-enabled controller receives a
        // new id, not its old one.
        mGuid = ++cGuidGenerator;
    }

    protected virtual void OnStopController()
    {
        mGuid = 0;
    }

    protected virtual bool OnUpdateController()
    {
        return true;
    }

    public void ResetGuid()
    {
        mGuid = 0;
    }
    //----------------------------------------------------------------------
}
