/*
 * Marks one difficulty tab as selected or locked, and records which difficulty the tab stands for.
 */
using UnityEngine;

public class Campaign_Diff : MonoBehaviour
{
	#region Inspector
	
		[SerializeField] GameObject goOn;
		[SerializeField] GameObject goLock;
		
	#endregion Inspector

		public DifficultyType DiffType{get;set;}

		public bool SetOn 
		{
			set{NGUITools.SetActive(goOn, value);}
		}

		public bool SetLock 
		{
			set
			{
				NGUITools.SetActive(goLock, value);
			}
		}
}
