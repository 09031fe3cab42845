using UnityEngine;

/// <summary>
/// Random box icon: the box sprite and its equipment type over the reward icon, drawn above the
/// given depth.
/// </summary>
public class RandomBox : MonoBehaviour
{
	[SerializeField] UISprite spBox = null;
	[SerializeField] UISprite spType = null;

	RandomBoxInfo mInfo;

	public string GetName { get { return (mInfo != null) ? mInfo.GetName : string.Empty; } }
	public string GetTooltip { get { return (mInfo != null) ? mInfo.GetTooltip : string.Empty; } }

	public void SetRandomBox(int index, int depth)
	{
		mInfo = RandomBoxTable.GetRandomBoxInfo(index);
		if (mInfo == null)
		{
			LogManager.Log(LogType.Warning, "[RandomBox] not found index : {0}", index);
			return;
		}

		spBox.spriteName = mInfo.icon_name;
		spBox.depth = depth + 1;

		bool isEquip = (mInfo.box_type == RandomBoxInfo.BoxType.EQUIP);
		NGUITools.SetActive(spType.gameObject, isEquip);
		if (isEquip)
		{
			spType.spriteName = mInfo.GetEquipTypeName;
			spType.depth = depth + 2;
		}
	}

	public void SetTransform(Vector3 pos, float scale)
	{
		transform.localPosition = pos;
		transform.localScale = Vector3.one * scale;
	}
}
