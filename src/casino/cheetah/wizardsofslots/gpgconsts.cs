/*
 * Holds compile-time string constants for five achievement IDs, one leaderboard ID and a bundle
 * ID, read statically with no instance.
 */
using UnityEngine;


namespace casino.cheetah.wizardsofslots
{
	public static class gpgconsts
	{
		public const string achievement_4 = "ACHIEVEMENT_4_ID";
		public const string achievement_5 = "ACHIEVEMENT_5_ID";
		public const string leaderboard_score = "LEADERBOARD_SCORE_ID";
		public const string achievement_1 = "ACHIEVEMENT_1_ID";
		public const string achievement_2 = "ACHIEVEMENT_2_ID";
		public const string achievement_3 = "ACHIEVEMENT_3_ID";
		/// <summary>
		/// Its value matches the namespace name.
		/// </summary>
		public const string BUNDLE_ID = "casino.cheetah.wizardsofslots";
	}
}
