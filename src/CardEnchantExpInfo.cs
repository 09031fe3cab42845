/*
 * Holds a level and a seven-entry exp array, with no parsing or lookup logic.
 */
using UnityEngine;

public class CardEnchantExpInfo
{
    public int level;
    public int[] exp = new int[7];
}
