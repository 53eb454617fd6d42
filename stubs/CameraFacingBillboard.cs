// Replacement for the CameraFacingBillboard community script: each frame turns the object's y angle towards the camera.
using System;
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	public Camera m_Camera;

	void Update()
	{
		var look = m_Camera.transform.position - transform.position;
		transform.localEulerAngles = new Vector3(0, (float)(Math.Atan2(look.x, look.z) * 180 / Math.PI), 0);
	}
}
