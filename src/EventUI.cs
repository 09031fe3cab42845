/*
 * Hosts one child view per event type. Create maps four event types to prefabs, and SetEvent
 * instantiates the matching prefab under goRoot on first use, caches its EventField, and hands it
 * the event data on every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventField : MonoBehaviour
{
	/// <summary>
	/// Hook that each event view overrides; the base version does nothing.
	/// </summary>
	public virtual void SetEvent( S_EventInfo info)
	{}
}

public class EventUI : UIBase
{
	[SerializeField]
	private GameObject			goRoot;

	[SerializeField]
	private GameObject[]		prefEvents;


	private Dictionary<S_EventListInfo.EventType, GameObject> mPrefabList = new Dictionary<S_EventListInfo.EventType, GameObject>( );
	private Dictionary<S_EventListInfo.EventType, EventField> mFieldList = new Dictionary<S_EventListInfo.EventType, EventField>( );

	public override void Create( )
	{
		base.Create( );

		// prefEvents needs at least four prefabs in this order, or these index lookups throw.
		this.mPrefabList.Add(S_EventListInfo.EventType.CHUSEOK, this.prefEvents[0]);
		this.mPrefabList.Add(S_EventListInfo.EventType.BINGO, this.prefEvents[1]);
		this.mPrefabList.Add(S_EventListInfo.EventType.LUCKY_BOX, this.prefEvents[2]);
		this.mPrefabList.Add(S_EventListInfo.EventType.CHRISTMAS, this.prefEvents[3]);
	}

	// 이벤트 데이터 설정.
	public void SetEvent( S_EventListInfo.EventType type, S_EventInfo info )
	{
		EventField		evnetfield		= null;

		if( !this.mFieldList.TryGetValue( type, out evnetfield )  )
		{
			// Only the four types mapped in Create have prefabs, and any other type throws from
			// the dictionary lookup. The prefab's root must carry an EventField.
			GameObject goRoot = UIInvert.AddChild( this.goRoot, this.mPrefabList[type]);

			evnetfield = goRoot.GetComponent<EventField>( );

			this.mFieldList.Add( type, evnetfield );
		}

		evnetfield.SetEvent( info );
	}
}
