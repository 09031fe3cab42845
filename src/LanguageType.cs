/*
 * Languages numbered from NONE = -1, so KOREAN is 0 and FARSI is 3.
 */
using UnityEngine;

public enum LanguageType
{
	NONE = -1,
	KOREAN,
	ENGLISH,
	ARABIC,
	FARSI
}
