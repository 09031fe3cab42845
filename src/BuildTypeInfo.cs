/*
 * Unity asset describing one build target: its store, publisher, publish range, allowed languages,
 * and its server, patch and config endpoints.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildTypeInfo : ScriptableObject
{
	public string			Identifier;
	public StoreType		MarketType				= StoreType.Other;
	public PublisherType	PublisherType			= PublisherType.DEFAULT;
	public PublishRangeType	PublishType				= PublishRangeType.INNER;
	public List<LanguageType>	ValidLanguageList;

	public string			ServerIP;
	public int				ServerPort				= 0;
	public string			PatchURL;
	public string			ConfigURL; // 앱개별에서 체크할 항목(예 세일정보, 이벤트정보 등등)을 나타낸 url
}
