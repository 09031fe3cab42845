/*
 * Difficulty levels numbered 1 to 4 from eEasy to eHell; no member is 0.
 */
using UnityEngine;

public enum DifficultyType
{	
	eEasy			= 1,
	eNormal			= 2,
	eHard			= 3,
	eHell			= 4,
}
