/// <summary>
/// Card property kinds numbered explicitly 1 through 4, with no member for zero.
/// </summary>
public enum CardProperty
{
    Attack      = 1,
    Defence     =2,
	Support     =3,
	Magic     	=4,
};
