/*
 * Asset load sources: Resources and Resource share 0, and Bundle is 1.
 */
using UnityEngine;

public enum AssetLoadType {
	Resources = 0,
	Resource = 0,
	Bundle = 1
}
