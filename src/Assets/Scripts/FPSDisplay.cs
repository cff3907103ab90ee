/*
 * Shows the frame rate on the attached GUIText. A coroutine started in Start samples
 * Time.deltaTime every frame and skips frames where it is zero. It keeps the instant rate and,
 * about once per second of scaled time, replaces the average with the mean rate of the frames
 * collected since the last reset. It also quits the application when the configured key is
 * released.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIText))]
public class FPSDisplay : MonoBehaviour {
	public const float cFPSUpdateDelay = 1.0f;

	public float aFPSCurrent { get { return mFPSCurrent; } }
	public float aFPSAverage { get { return mFPSAverage; } }

	public KeyCode applicationExitKey;

	float mFPSSum;
	int mFPSCounter;
	float mFPSCurrent = 1.0f;
	float mFPSAverage = 1.0f;
	float mFPSUpdateTimer = 1.0f;

	void Start() {
		StartCoroutine(_UpdateFPS());
	}

	IEnumerator _UpdateFPS() {
		while (true) {
			if (Time.deltaTime > 0.0f) {													// 게임이 일시중지 중일때는 건너 뛴다
				mFPSSum += Time.deltaTime;
				++mFPSCounter;

				mFPSCurrent = 1.0f / Time.deltaTime;
				mFPSUpdateTimer -= Time.deltaTime;
				if (mFPSUpdateTimer <= 0.0f) {												// FPS 평균 계산
					// Mean frame time inverted: for example, 60 frames summing 1.0 s give 1 / (1.0
					// / 60) = 60.
					mFPSAverage = 1.0f / (mFPSSum / mFPSCounter);

					mFPSSum = 0.0f;
					mFPSCounter = 0;
					mFPSUpdateTimer = cFPSUpdateDelay;
				}
				GetComponent<GUIText>().text = string.Format("FPS {0:F} ({1:F})",
					mFPSAverage * Time.timeScale,	// timeScale 때문에 감소된 FPS 원상 복귀
					mFPSCurrent * Time.timeScale);	// timeScale 때문에 감소된 FPS 원상 복귀

				if (Input.GetKeyUp(applicationExitKey)) {
					Debug.Log("Application.Quit() - " + this);
					Application.Quit();
				}
			}
			yield return null;
		}
	}
}
