// Stands in for iTween (the outside tweening library). Each tween is an iTween component added to
// its target that moves, turns or shakes the transform over the frames and, at its end, sends the
// "oncomplete" message to "oncompletetarget" (the target itself by default). The Hashtable keys read
// are those the battle code passes: position, rotation, looktarget, amount, time, speed, delay,
// easetype, islocal, space, oncomplete, oncompletetarget. Scaled time drives every tween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutExpo,
		easeInOutExpo,
	}

	// True from the end of the delay to the end of the tween; a tween set to false stands still.
	public bool isRunning;

	private string		mType;
	private Hashtable	mArgs;
	private bool		mIsStarted;
	private float		mDelay;
	private float		mTime;
	private float		mElapsed;
	private EaseType	mEaseType;
	private bool		mIsLocal;
	private Space		mSpace;

	private Vector3		mFromPos;
	private Vector3		mToPos;
	private Quaternion	mFromRot;
	private Quaternion	mToRot;

	public static void MoveTo(GameObject target, Hashtable args)		{ Launch(target, args, "move"); }
	public static void RotateTo(GameObject target, Hashtable args)		{ Launch(target, args, "rotate"); }
	public static void LookTo(GameObject target, Hashtable args)		{ Launch(target, args, "look"); }
	public static void PunchPosition(GameObject target, Hashtable args)	{ Launch(target, args, "punch"); }
	public static void ShakePosition(GameObject target, Hashtable args)	{ Launch(target, args, "shake"); }

	// A new tween ends the tween of the same kind that runs on the target.
	static void Launch(GameObject target, Hashtable args, string type)
	{
		iTween[] tweens = target.GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i].mType == type)
			{
				tweens[i].mArgs = null;
				Destroy(tweens[i]);
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.mType = type;
		tween.mArgs = args;
		tween.mDelay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.mEaseType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.mIsLocal = args.Contains("islocal") && (bool)args["islocal"];
		tween.mSpace = args.Contains("space") ? (Space)args["space"] : Space.Self;
	}

	void Update()
	{
		if (mArgs == null)
			return;

		if (mIsStarted == false)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f)
				return;
			TweenStart();
		}

		if (isRunning == false)
			return;

		mElapsed += Time.deltaTime;
		float percent = (mTime > 0f) ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		Apply(percent);

		if (percent >= 1f)
			TweenComplete();
	}

	// The start values are read when the delay ends, as iTween does.
	void TweenStart()
	{
		mIsStarted = true;
		isRunning = true;

		float distance = 0f;
		switch (mType)
		{
		case "move":
			mFromPos = mIsLocal ? transform.localPosition : transform.position;
			object position = mArgs["position"];
			mToPos = (position is Transform) ? ((Transform)position).position : (Vector3)position;
			distance = Vector3.Distance(mFromPos, mToPos);
			break;
		case "rotate":
			mFromRot = mIsLocal ? transform.localRotation : transform.rotation;
			object rotation = mArgs["rotation"];
			mToRot = (rotation is Transform) ? ((Transform)rotation).rotation : Quaternion.Euler((Vector3)rotation);
			distance = Quaternion.Angle(mFromRot, mToRot);
			break;
		case "look":
			mIsLocal = false;
			mFromRot = transform.rotation;
			object looktarget = mArgs["looktarget"];
			Vector3 lookPos = (looktarget is Transform) ? ((Transform)looktarget).position : (Vector3)looktarget;
			mToRot = (lookPos != transform.position) ? Quaternion.LookRotation(lookPos - transform.position) : mFromRot;
			distance = Quaternion.Angle(mFromRot, mToRot);
			break;
		case "punch":
		case "shake":
			mFromPos = transform.localPosition;
			mToPos = (Vector3)mArgs["amount"];
			break;
		}

		if (mArgs.Contains("speed"))
			mTime = distance / Convert.ToSingle(mArgs["speed"]);
		else
			mTime = mArgs.Contains("time") ? Convert.ToSingle(mArgs["time"]) : 1f;
	}

	void Apply(float percent)
	{
		float eased = (percent >= 1f) ? 1f : Ease(percent);
		switch (mType)
		{
		case "move":
			Vector3 position = mFromPos + (mToPos - mFromPos) * eased;
			if (mIsLocal)
				transform.localPosition = position;
			else
				transform.position = position;
			break;
		case "rotate":
		case "look":
			Quaternion rotation = Quaternion.Slerp(mFromRot, mToRot, eased);
			if (mIsLocal)
				transform.localRotation = rotation;
			else
				transform.rotation = rotation;
			break;
		case "punch":
			// iTween's punch curve: a quick swing out along the amount that dies away.
			float swing = (percent <= 0f || percent >= 1f) ? 0f : Mathf.Pow(2f, -10f * percent) * Mathf.Sin(percent * 2f * Mathf.PI / 0.3f);
			Offset(mToPos * swing);
			break;
		case "shake":
			// A random offset within the amount that shrinks to nothing at the end.
			float left = 1f - percent;
			Offset(new Vector3(UnityEngine.Random.Range(-mToPos.x, mToPos.x), UnityEngine.Random.Range(-mToPos.y, mToPos.y), UnityEngine.Random.Range(-mToPos.z, mToPos.z)) * left);
			break;
		}
	}

	void Offset(Vector3 offset)
	{
		transform.localPosition = mFromPos + ((mSpace == Space.Self) ? transform.localRotation * offset : offset);
	}

	float Ease(float t)
	{
		if (mType == "punch" || mType == "shake")
			return t;

		if (mEaseType == EaseType.easeInOutExpo)
		{
			if (t < 0.5f)
				return 0.5f * Mathf.Pow(2f, 10f * (t * 2f - 1f));
			return 0.5f * (-Mathf.Pow(2f, -10f * (t * 2f - 1f)) + 2f);
		}
		return 1f - Mathf.Pow(2f, -10f * t);
	}

	void TweenComplete()
	{
		isRunning = false;
		Hashtable args = mArgs;
		mArgs = null;
		Destroy(this);

		if (args.Contains("oncomplete"))
		{
			GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			target.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
