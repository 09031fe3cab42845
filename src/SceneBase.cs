/*
 * Base for scene roots. SceneManager's change sequence calls BeginScene to activate the object,
 * awaits Load_CR, then calls StartScene. EndScene deactivates the object when the scene is left.
 */
using System.Collections;
using UnityEngine;

public abstract class SceneBase : MonoBehaviour
{
	protected SceneManager.SceneType _key;

	/// <summary>
	/// Instance scenes are destroyed when left, while Permanent ones stay registered.
	/// </summary>
	protected SceneManager.PersistenceType _persType = SceneManager.PersistenceType.Permanent;

	public SceneManager.PersistenceType Persistence
	{
		get
		{
			return this._persType;
		}
		set
		{
			this._persType = value;
		}
	}

	public SceneManager.SceneType Key
	{
		get
		{
			return this._key;
		}
		set
		{
			this._key = value;
		}
	}

	public virtual void BeginScene()
	{
		NGUITools.SetActive(base.gameObject, true);
	}

	public virtual IEnumerator Load_CR()
	{
		yield return null;
	}

	public virtual void StartScene()
	{
	}

	public virtual void EndScene()
	{
		NGUITools.SetActive(base.gameObject, false);
	}
}
