
/*
 * Holds a build number and a build target name, the name starting as an empty string.
 */
namespace Assets.game.scenes
{
	class CloudBuildManifest
	{
		public int buildNumber;
		public string cloudBuildTargetName = string.Empty;
	}
}
