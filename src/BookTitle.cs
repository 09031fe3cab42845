using UnityEngine;

/// <summary>
/// One original's title in the hero book's list; a touch selects it.
/// </summary>
public class BookTitle : MonoBehaviour
{
	[SerializeField] UILabel lbName = null;
	[SerializeField] GameObject goSelect = null;

	System.Action<BookTitle> mClickCallback;

	public int BookIndex { get; private set; }

	public bool Select { set { NGUITools.SetActive(goSelect, value); } }

	public void SetInfo(string name, int bookIndex, System.Action<BookTitle> callback)
	{
		lbName.text = name;
		BookIndex = bookIndex;
		mClickCallback = callback;
	}

	void OnClick()
	{
		if (mClickCallback != null)
			mClickCallback(this);
	}
}
