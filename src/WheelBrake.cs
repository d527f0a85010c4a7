/*
 * Applies BrakeTorque to the sibling WheelCollider while the Controller's button is held, and
 * releases it to zero otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
[AddComponentMenu("UnityFS/External/Wheel Brake")]
public class WheelBrake : MonoBehaviour {
	
	private WheelCollider Wheel;
	public float BrakeTorque = 10000.0f;
	
	[HideInInspector]
	public InputController Controller = new InputController ();
	
	// Use this for initialization
	void Start () {
		Wheel = GetComponent<WheelCollider>();
	}
	
	// Update is called once per frame
	void Update () {
		// Skips braking when Start found no WheelCollider.
		if(null != Wheel)
		{
			if(Controller.GetButton())
			{
				// Assigned every frame, so a change to BrakeTorque takes effect at once.
				Wheel.brakeTorque = BrakeTorque;
			}
			else
			{
				Wheel.brakeTorque = 0.0f;
			}
		}
	}
}
