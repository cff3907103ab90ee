/*
 * Spawns an effect through AssetManager and wires it up. Position, rotation, message object and
 * the three callbacks are all set before the object is activated, so they are in place when
 * FxObject's Start or OnEnable reads them. The AssetInfo overload first turns the info into a key
 * and returns null, logging an error, when that key is invalid.
 */
using UnityEngine;

public class FxObjectUtil {
    public static FxObject CreateFxObject(AssetKey pFxAssetKey, Vector3 pPosition, Quaternion pRotation, GameObject pMessageObject,
        FxObject.OnFxEventDelegate pOnFxEventDelegate, FxObject.OnFxUpdateDelegate pOnFxUpdateDelegate, FxObject.OnFxEndDelegate pOnFxEndDelegate) {

        FxObject lFxObject = AssetManager.get.InstantiateComponentObject<FxObject>(pFxAssetKey);
        lFxObject.aTransform.position = pPosition;
        lFxObject.aTransform.rotation = pRotation;
        lFxObject.vMessageObject = pMessageObject;
        lFxObject.aOnFxEvent = pOnFxEventDelegate;
        lFxObject.aOnFxUpdate = pOnFxUpdateDelegate;
        lFxObject.aOnFxEnd = pOnFxEndDelegate;

        lFxObject.gameObject.SetActive(true);                                               // 비활성화 상태로 생성되었을 수도 있으니, 무조건 활성화 시킨다

        return lFxObject;
    }

    public static FxObject CreateFxObject(AssetInfo pFxAssetInfo, Vector3 pPosition, Quaternion pRotation, GameObject pMessageObject,
        FxObject.OnFxEventDelegate pOnFxEventDelegate, FxObject.OnFxUpdateDelegate pOnFxUpdateDelegate, FxObject.OnFxEndDelegate pOnFxEndDelegate) {

        AssetKey lFxAssetKey = AssetManager.get.CreateAssetKey(pFxAssetInfo);
        if (!AssetKey.IsValid(lFxAssetKey)) {
            Debug.LogError("invalid asset key '" + lFxAssetKey);
            // Callers of this overload receive null here and no object is created.
            return null;
        }

        return CreateFxObject(lFxAssetKey, pPosition, pRotation, pMessageObject, pOnFxEventDelegate, pOnFxUpdateDelegate, pOnFxEndDelegate);
    }
}
