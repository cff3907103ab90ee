/*
 * Reports a very wide screen: takes the ratio from the live GameManager if one exists, otherwise
 * from GameManager.GetScreenRatio.
 */
using UnityEngine;

public static class IPhoneXUtil
{
    public static bool IsIPhoneX()
    {
        float iPhoneRatio = 0;
        if(GameManager.main != null)
        {
            iPhoneRatio = GameManager.main.aScreenRatio;
        }
        else
        {
            iPhoneRatio = GameManager.GetScreenRatio();
        }

                
        // Exactly 2.0 returns false; only ratios above it, such as 2.16, return true.
        if (iPhoneRatio <= 2.0f)
            return false;
        else
            return true;
    }
}
