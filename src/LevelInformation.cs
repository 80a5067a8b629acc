/*
 * Serializable level settings for GameManager's levels list: each difficulty's clock, swap
 * interval and scoring, plus the grid parts that GridManager steps through by CurrentPart.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelInformation
{
	[System.Serializable]
	public class LevelPartInformation
	{
		public int previewTime;
		public int timeDuration;
		public int rows;
		public int columns;
		public int numberSwaps;
		/// <summary>
		/// The round number at which GridManager moves on to the next part.
		/// </summary>
		public int swapToNext;
	}
	public Enumerations.e_GameMode difficulty;
	public List<LevelPartInformation> parts;
	public GameObject background;
	public int totalTimeDuration;
	public int timeRemovedPerLevel;
	public int swapTime;
	public int pointsPerStar;
	public int pointsPerMinute;
	public int livesAwarded;
}
