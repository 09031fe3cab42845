using System.Collections.Generic;
using UnityEngine;

// EC 지역별 오픈 가격 테이블
public class ECOpenPriceTable : TableBase
{
	static List<int[]> mList = new List<int[]>();

	public override void Clear ()
	{
		mList.Clear();
	}

	// 구매한 지역 개수 와 구매할 지역에 따른 가격 반환
	public static int GetECOpenPrice(int count, int area)
	{
		// The row position is the purchased-area count, so higher counts reuse the last row.
		if (count >= mList.Count)
			count = mList.Count - 1; // 맥스 방어

		// Area is 1-based, so area 3 reads priceList[2].
		return mList[count][area - 1];
	}

	protected override void Parsing(string line, char separator)
	{
		string[] split = line.Split(separator);
		// The first column is skipped, and the rest are prices per area.
		int splitIdx = 1;

		int length = split.Length - 1;
		int[] priceList = new int[length];

		for (int i = 0; i < priceList.Length; ++i)
			priceList[i] = int.Parse(split[splitIdx++]);

		mList.Add(priceList);
	}
}
