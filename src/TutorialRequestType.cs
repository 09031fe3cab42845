/// <summary>
/// What a tutorial step asks the server to give (the tutorial item reply's type).
/// </summary>
public enum TutorialRequestType
{
	Request_Hero = 1,
	Request_Equip,
	Request_EmployScroll,
	Request_Luxury_EmployScroll,
	Request_Gift_Hero,
}
