/*
 * Draws an immediate-mode test menu in which each button calls one method on the PPPlugController
 * singleton and logs the reply through a PPEventHandler built from a success and a failure
 * callback. Start subscribes five handlers to controller events and OnDestroy removes the same
 * five, so the singleton holds no handlers of this component once it is gone. Only the
 * retry-purchase handler acts on its message: it parses JSON and answers with FinishPurchase.
 * Buttons sit in two columns, sized by PPMenuScript.CalculateUIProperty and stepped down one row
 * per button.
 */
using UnityEngine;
using SelleDor.Unity.Example;
using System.Collections.Generic;

namespace SelleDor.Unity.Example
{
    public class PPAnotherMenuScript : MonoBehaviour
    {
        Vector2 scrollPosition;

        /// <summary>
        /// Subscribes once per component lifetime; each subscription here has a matching removal in
        /// OnDestroy, and any handler added here must be removed there too.
        /// </summary>
        void Start()
        {
            PPPlugController.Instance.OnProfileChange += OnProfileChange;
            PPPlugController.Instance.OnViewClose += OnViewClose;
            PPPlugController.Instance.OnRetryPurchase += OnRetryPurchase;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseStart += OnRetryUnfinishedPurchaseStart;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd += OnRetryUnfinishedPurchaseEnd;
        }

        /// <summary>
        /// Without these removals the singleton would keep delegates pointing at this destroyed
        /// component and invoke them on later events, for example after switching back and forth
        /// between scenes.
        /// </summary>
        void OnDestroy()
        {
            PPPlugController.Instance.OnProfileChange -= OnProfileChange;
            PPPlugController.Instance.OnViewClose -= OnViewClose;
            PPPlugController.Instance.OnRetryPurchase -= OnRetryPurchase;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseStart -= OnRetryUnfinishedPurchaseStart;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd -= OnRetryUnfinishedPurchaseEnd;
        }

        private void OnProfileChange(string msg)
        {
            PPUtils.Log("OnProfileChange", msg);
        }

        private void OnViewClose(string msg)
        {
            PPUtils.Log("OnViewClose", msg);
        }

        /// <summary>
        /// Expects JSON with an object under "value" holding "transaction_id" and "pay_id". For
        /// example, {"value":{"transaction_id":"t1","pay_id":"p1"}} leads to FinishPurchase("t1",
        /// "p1"). A missing key makes the dictionary indexer throw. A value of another type becomes
        /// null through the as casts and is passed on as null.
        /// </summary>
        private void OnRetryPurchase(string msg)
        {
            PPUtils.Log ("OnRetryPurchase2", msg);
            Dictionary<string, object> result = JSON.FromJson<Dictionary<string, object>>(msg);
            Dictionary<string, object> value = result ["value"] as Dictionary<string, object>;   
            string transaction_id = value ["transaction_id"] as string;
            string pay_id = value ["pay_id"] as string;
            PPPlugController.Instance.FinishPurchase(transaction_id, pay_id);
        }

        private void OnRetryUnfinishedPurchaseStart(string msg)
        {
            PPUtils.Log("OnRetryUnfinishedPurchaseStart", msg);
        }

        private void OnRetryUnfinishedPurchaseEnd(string msg)
        {
            PPUtils.Log("OnRetryUnfinishedPurchaseEnd", msg);
        }

        private void OnIncompletePurchase(string msg)
        {
            PPUtils.Log("OnIncompletePurchase", msg);
        }


        /// <summary>
        /// Unity may call OnGUI several times per frame, once per GUI event, so the styles and
        /// layout are rebuilt on every call. GUI.Button returns true only on the event that
        /// completes a click, so each action block runs once per click.
        /// </summary>
        void OnGUI()
        {
            GUIStyle labelStyle = new GUIStyle("label");
            GUIStyle buttonStyle = new GUIStyle("button");

            GUIStyle titleStyle = new GUIStyle("label");
            titleStyle.fontSize = 30;
            titleStyle.fontStyle = FontStyle.Bold;
            int buttonWidth = 0;
            int buttonHeight = 0;
            int fontSize = 0;

            // Fills the font size and button size from the shared menu helper, so both sample
            // scenes size their buttons the same way.
            PPMenuScript.CalculateUIProperty(out fontSize, out buttonWidth, out buttonHeight);
            int positionXPadding = 50;
            // The row step is the button height plus a 20-pixel gap. For example, a height of 80
            // gives a step of 100, so the left column's buttons sit at y = 50, 150, 250 and so on.
            int positionYPadding = buttonHeight + 20;

            labelStyle.fontSize = fontSize;
            buttonStyle.fontSize = fontSize;

            GUI.Label(new Rect(10, 0, Screen.width, 50), "This is another sample scene", titleStyle);
            // Despite its name, positionXPadding serves as the starting y of both columns. The
            // left column starts at x = 20.
            Rect buttonRect = new Rect(20, positionXPadding, buttonWidth, buttonHeight);

            if (GUI.Button(buttonRect, "CheckPublisherPolicy", buttonStyle))
            {
                Debug.Log("[OnGUI]::CheckPublisherPolicy");
                // PPEventHandler takes the success callback first and the failure callback second.
                // Every button below follows the same pattern.
                PPPlugController.Instance.CheckPublisherPolicy(new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("CheckPublisherPolicy suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("CheckPublisherPolicy fail: ", msg);
                }));
            }
            // Each button is followed by a step down, so adding or removing a button shifts every
            // later button in the column.
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "autologinWithSNS", buttonStyle))
            {
                Debug.Log("[OnGUI]::autologinWithSNS");
                PPPlugController.Instance.AutologinWithSNS(new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("autologinWithSNS suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("autologinWithSNS fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginByGuest", buttonStyle))
            {
                Debug.Log("[OnGUI]::loginByGuest");
                PPPlugController.Instance.LoginByGuest(new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginByGuest suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginByGuest fail: ", msg);
                }));

            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginByFacebook", buttonStyle))
            {
                Debug.Log("[OnGUI]::loginByfacebook");
                // This overload takes only the provider. The Kakao button and the access-token
                // button below use the overload that also takes a token string.
                PPPlugController.Instance.LoginBySNS(Constants.ServiceProvider.facebook, new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginBySNS suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginBySNS fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginByGoogle", buttonStyle))
            {
                PPUtils.Log("[OnGUI]::loginByGoogle");
                PPPlugController.Instance.LoginBySNS(Constants.ServiceProvider.google, new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginBySNS suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginBySNS fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginByNaver", buttonStyle))
            {
                PPUtils.Log("[OnGUI]::loginByNaver");
                PPPlugController.Instance.LoginBySNS(Constants.ServiceProvider.naver, new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginBySNS suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginBySNS fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginByKakao", buttonStyle))
            {
                PPUtils.Log("[OnGUI]::loginByKakao");
                // The placeholder text is passed as the token unchanged. A real token from that
                // provider's own SDK would go here.
                string kakaotoken = "access token from kakao";
                PPPlugController.Instance.LoginBySNS(Constants.ServiceProvider.kakao, kakaotoken, new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginBySNS suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginBySNS fail: ", msg);
                }));
            }

            // Starts the right column at half the screen width plus 20 pixels and resets y to the
            // top row. This keeps the column from depending on how many buttons the left column
            // has.
            buttonRect.x = Screen.width / 2 + 20;
            buttonRect.y = positionXPadding;

            if (GUI.Button(buttonRect, "change scene to main scene", buttonStyle))
            {
                // Loading a scene by name this way replaces the current scene, which destroys this
                // component and runs OnDestroy.
                Application.LoadLevel("PPSampleScene");
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "grantPermissions", buttonStyle))
            {
                PPUtils.Log("[OnGUI]::grantPermissions");
                // The three requested permissions are first filtered through HasPermissions. Only
                // the array it returns is passed to GrantPermissions, and nothing is requested
                // when that array is empty.
                Constants.Android.Permission[] permissions = PPPlugController.Instance.HasPermissions(new Constants.Android.Permission[] { Constants.Android.Permission.CAMERA, Constants.Android.Permission.READ_PHONE_STATE, Constants.Android.Permission.GET_ACCOUNTS });
                if (permissions.Length > 0)
                {
                    PPPlugController.Instance.GrantPermissions(permissions, new PPEventHandler((string msg) =>
                    {
                        PPUtils.Log("grant permissions suc: ", msg);
                    }, (string msg) =>
                    {
                        PPUtils.Log("grant permission fail: ", msg);
                    }));
                }
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginBySNS with access token", buttonStyle))
            {
                Debug.Log("[OnGUI]::loginBySNS with access token");
                // Same provider call as the Facebook button, but through the token overload, with
                // a fixed placeholder string as the token.
                PPPlugController.Instance.LoginBySNS(Constants.ServiceProvider.facebook, "access token", new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginBySNS with access token suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginBySNS with access token fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginByMemberChoice", buttonStyle))
            {
                Debug.Log("[OnGUI]::loginByMemberChoice");
                // The number is passed as given to LoginByMemberChoice, with the same logging
                // callbacks as the other logins.
                PPPlugController.Instance.LoginByMemberChoice(1234, new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginByMemberChoice suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginByMemberChoice fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "loginByAccessToken", buttonStyle))
            {
                Debug.Log("[OnGUI]::loginByAccessToken");
                string accesstoken = "my access token";
                // The token string is sent unchanged; replies are only logged.
                PPPlugController.Instance.LoginByAccessToken(accesstoken, new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("loginByAccessToken suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("loginByAccessToken fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "logoutWithSNS", buttonStyle))
            {
                Debug.Log("[OnGUI]::logoutWithSNS");
                PPPlugController.Instance.LogoutWithSNS(new PPEventHandler((string msg) =>
                {
                    PPUtils.Log("logoutWithSNS suc: ", msg);
                }, (string msg) =>
                {
                    PPUtils.Log("logoutWithSNS fail: ", msg);
                }));
            }
            buttonRect.y += positionYPadding;

            if (GUI.Button(buttonRect, "setAdvertisePolicy", buttonStyle))
            {
                Debug.Log("[OnGUI]::setAdvertisePolicy");
                // Each click flips both advertising flags by reading the current values and
                // writing their negations. For example, adTerm true and adNightTerm false lead to
                // SetAdvertisePolicy(false, true), and a second click restores the original
                // values.
                bool adTerm = PPPlugController.Instance.IsAdvertiseTerm();
                bool adNightTerm = PPPlugController.Instance.IsAdvertiseNightTerm();
                Debug.Log("[OnGUI]::setAdvertisePolicy adTerm:" + adTerm + ", adNightTerm:" + adNightTerm);
                PPPlugController.Instance.SetAdvertisePolicy(!adTerm, !adNightTerm);
            }
        }
    }
}
