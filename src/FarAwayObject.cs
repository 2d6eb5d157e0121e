/*
 * Keeps a distant decoration orbiting the in-game camera center on a 60-second cycle that restarts
 * at START_INGAME. The cycle position sets its alpha through m_alphaCurve and swings it from -10
 * to +10 degrees about up. At 30 s, fading_z is 0.5 and the angle is 0.
 */
using UnityEngine;

public class FarAwayObject : MonoBehaviour
{
	Renderer m_renderer;
	Vector3 initLocalPosition;

	public AnimationCurve m_alphaCurve;

	float startTime;

	void Start()
	{
		initLocalPosition = transform.localPosition;
		m_renderer = gameObject.GetComponent<Renderer>();
	}

	void LateUpdate()
	{
		float fading_z = Mathf.Repeat((Time.time - startTime)/60f, 1);
		float alpha = m_alphaCurve.Evaluate(fading_z);
		m_renderer.material.color = new Color(1,1,1,alpha);

		Quaternion rRotate = Quaternion.AngleAxis(fading_z * 20 - 10, Vector3.up);
		Quaternion rCam = TomInGameCamera.Instance.GetInGameRotation();

		Vector3 pos = rCam * rRotate * initLocalPosition + TomInGameCamera.Instance.GetInGameCenter();

		transform.position = pos;
		transform.rotation = rCam;
	}

	void OnStateChanged(InGameManager.STATE state)
	{
		switch(state)
		{
		case InGameManager.STATE.START_INGAME:
			startTime = Time.time;
			break;
		}
	}
}
