/*
 * Loads prefabs and NGUI atlases from either the Resources folder or the asset bundle manager,
 * depending on the load types in GameSetting. Cloned prefabs are pooled per file name. GetResource
 * reuses a clone that is parked under this manager's transform, or else loads the prefab and
 * clones it under the requested parent. ReturnResource parks a clone back under this transform and
 * deactivates it. Atlases are cached by name after their first load, and the text atlas path and
 * name depend on the current language.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ResourceManager : MonoSingleton<ResourceManager>
{
	private Font					defaultFont;
	private Transform				tfThis;
	/// <summary>
	/// Holds every clone ever made for each file name, whether it is in use or parked. A clone
	/// counts as parked only while its parent is tfThis.
	/// </summary>
	private Dictionary<string,List<GameObject>> cachingList = new Dictionary<string,List<GameObject>>();
	private Dictionary<string, UIAtlas>	cachingAtlasList	= new Dictionary<string, UIAtlas>();

	public Font DefaultFont
	{
		get
		{
			if( defaultFont == null )
			{
				// The built-in font is loaded on first access and then kept for later calls.
				defaultFont	= Resources.GetBuiltinResource(typeof(Font),"Arial.ttf") as Font;
			}
			return defaultFont;
		}
	}
	void Awake()
	{
		// GetResource and ReturnResource compare parents against tfThis, so it must be set before
		// either runs.
		tfThis	= transform;
	}

	private GameObject LoadResource(string fileName)
	{
		//프리팹이 없다면 패스
		GameObject obj	= null;

		// If ObjectLoadType is neither Resources nor Bundle, obj stays null and the caller gets
		// null.
		if( MonoSingleton<GameSetting>.Instance.ObjectLoadType == AssetLoadType.Resources )
		{
			obj	= Resources.Load("object/" + fileName) as GameObject;
		}
		else if( MonoSingleton<GameSetting>.Instance.ObjectLoadType == AssetLoadType.Bundle )
		{
			obj	= MonoSingleton<AssetBundleManager>.Instance.GetBundle(fileName) as GameObject;
		}

		if( obj == null )	return null;

		return obj;
	}

	//Resource 폴더에 있는 모든 리소스는 여기서 불러온다.
	public GameObject GetResource(string fileName, GameObject goParent)
	{
		List<GameObject>	listGO;

		// The first request for a file name creates its list even when the load below then fails.
		if( cachingList.TryGetValue(fileName,out listGO) )
		{
			for( int seq = 0; seq < listGO.Count; ++seq )
			{
				GameObject	cGO	= listGO[seq];
				Transform	tf	= cGO.transform;

				//ResourceManager 에 속해있다면->안보이는 상태(한번이라도 생성된적이 있었다면)
				if( tf.parent == tfThis )
				{
					//부모설정
					tf.parent	= goParent.transform;
					// After reparenting, the transform is reset so the reused clone sits at the
					// parent's origin with unit scale and no rotation.
					tf.localPosition = Vector3.zero;
					tf.localScale	= Vector3.one;
					tf.localRotation = Quaternion.identity;
					//보이지 않던걸 보이게 한다.
					NGUITools.SetActive(cGO, true);

					return cGO;
				}
			}
		}
		else
		{
			listGO	= new List<GameObject>();
			cachingList.Add(fileName,listGO);
		}

		//캐싱리스트에 없다면 새로 파일 읽기
		GameObject	newObj	= LoadResource(fileName);
		if( newObj == null )	return null;

		// Only the clone is stored, never the loaded prefab itself.
		GameObject	cloneObj	= NGUITools.AddChild(goParent,newObj);

		// The list only grows, by one clone each time no parked clone is available.
		listGO.Add(cloneObj);

		return cloneObj;
	}
	//Resource로 로드된 오브젝트를 ResourceManager 에 귀환시킨다.
	public void ReturnResource(GameObject go)
	{
		if( go == null )	return;
		
		// Parking under tfThis is what lets GetResource pick this object up again for its file
		// name.
		go.transform.parent = tfThis;

		//보여지지 않는 곳에서 기다리게 한다.
		NGUITools.SetActive(go, false);
	}

	public UIAtlas GetAtlas(string atlasName)
	{
		//로드할 atlas 경로
		StringBuilder	path	= new StringBuilder();

		// For example, a Language value of 2 gives the path localization/2/atlas/ and the name
		// text_atlas_2, while 0 keeps the name text_atlas. Each language is therefore cached under
		// its own name.
		if( atlasName.Equals("text_atlas") )
		{
			int	language	= (int)OptionConfig.Language;

			path.AppendFormat("localization/{0}/atlas/", language);
			if( language != 0 )
			{
				atlasName	= atlasName + "_" + language;
			}
		}
		else
		{
			path.Append("atlas/");
		}

		//리턴할 UIAtlas
		UIAtlas atlas = null;

		//캐싱된 atlas가 있다면 바로 리턴
		if( !cachingAtlasList.TryGetValue(atlasName, out atlas) )
		{
			//처음 로딩하는 atlas이니 로드 후 캐싱
			if( MonoSingleton<GameSetting>.Instance.AtlasLoadType == AssetLoadType.Resources )
			{
				//리소스 폴더에 저장된 atlas를 로드한다.
				path.Append(atlasName);
				GameObject	obj	= Resources.Load(path.ToString()) as GameObject;
				atlas	= obj.GetComponent<UIAtlas>();
			}
			else if( MonoSingleton<GameSetting>.Instance.AtlasLoadType == AssetLoadType.Bundle )
			{
				GameObject	obj	= MonoSingleton<AssetBundleManager>.Instance.GetBundle(atlasName) as GameObject;
				atlas	= obj.GetComponent<UIAtlas>();
			}

			// The cache is keyed by the adjusted name, so later calls skip both load paths.
			cachingAtlasList.Add(atlasName, atlas);
		}

		return atlas;
	}
}
