/*
 * Hero filter categories from GRADE = 0; END is 3, the count before it.
 */
using UnityEngine;


public enum HeroFilterType
{
	GRADE = 0,

	ARMY_TYPE,
	ORIGINAL,
	
	END,
}
