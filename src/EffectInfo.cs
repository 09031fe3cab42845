/*
 * Data record pairing an effect index with a lifetime and file name.
 */
using UnityEngine;

public class EffectInfo
{
    public int index = 0;
    public float life_time= 0f;
    public string file_name;
}
