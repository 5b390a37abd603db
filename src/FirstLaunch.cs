/// <summary>
/// The game counts as freshly launched until the first level has a best time.
/// </summary>
public class FirstLaunch
{
		public static bool isFirstLaunch ()
		{
				LevelInformation firstLevel = LevelManager.getInstance ().getAllLevelInformations () [0];
				return firstLevel.getBestTime () == LevelInformation.NO_BEST_TIME;
		}
}
