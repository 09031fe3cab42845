using UnityEngine;

/// <summary>
/// Attaching this script to an object will make it spin by the specified amount each second.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin")]
public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	Rigidbody mRb;
	Transform mTrans;

	void Start ()
	{
		mTrans = transform;
		mRb = rigidbody;
	}

	void Update ()
	{
		// Rigidbody objects turn in FixedUpdate through MoveRotation so physics follows the
		// motion; all others turn once per frame.
		if (mRb == null) ApplyDelta(Time.deltaTime);
	}

	void FixedUpdate ()
	{
		if (mRb != null) ApplyDelta(Time.deltaTime);
	}

	public void ApplyDelta (float delta)
	{
		// Rotations become degrees: 0.1 rotations per second over 0.5 seconds gives 18 degrees.
		delta *= 360f;
		Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);

		if (mRb == null)
		{
			mTrans.rotation = mTrans.rotation * rot;
		}
		else
		{
			mRb.MoveRotation(mRb.rotation * rot);
		}
	}
}
