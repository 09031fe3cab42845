/*
 * Position data set in the Inspector. Each entry holds an area number, a road position and nine
 * stage positions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스테이지 위치 정보
/// </summary>
public class EC_Stage_Pos : MonoBehaviour
{

    [System.Serializable]
    public class PosInfo
    {
        public int area;
        public Vector3 v3RoadPos;
        public Vector3[] v3Pos = new Vector3[9];
    }

    public List<PosInfo> PosList = new List<PosInfo>();
}
