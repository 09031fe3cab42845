public enum EvolutionStatus
{
	/// <summary>
	/// SUCCESS is 0. The other values give the reason the evolution failed.
	/// </summary>
	SUCCESS = 0,
	NOT_ENOUGH_GOLD,
	NOT_ENOUGH_MATERIAL,
}
