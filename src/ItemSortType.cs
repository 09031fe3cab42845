using UnityEngine;


// 아이템 정렬
public enum ItemSortType
{
	GRADE		= 0,
	GET,
	TYPE,
	ATK,
	DEF,
	HP,

	END
}
