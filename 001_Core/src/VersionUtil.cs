/*
 * Reads the svn_revision entry from the "version" text resource the first time Revision is read,
 * and caches it for later calls.
 */
using UnityEngine;

public class VersionUtil
{
	private static string path = "version";
	private static string svnRevisionTag = "svn_revision";
	private static bool isLoaded = false;
	private static string svnRevision;

	private static void LoadConfig()
	{
		var versionAsset = Resources.Load<TextAsset>(path);
		var lines = versionAsset.text.Split('\r', '\n');
		foreach (var line in lines)
		{
			var field = line.Split('=');

			// Expected length will be 2, eg. key=value
			if (field.Length != 2) { continue; }

			// Exact, case-sensitive key match; if several lines match, the last one wins, and a
			// value containing '=' is skipped because it splits into more than two parts.
			if (field[0] == svnRevisionTag) { svnRevision = field[1]; }
		}

		isLoaded = true;
	}

	public static string Revision
	{
		get
		{
			if (!isLoaded)
			{
				LoadConfig();
			}

			// isLoaded is always true once LoadConfig returns, so this yields svnRevision, which
			// stays null when no line carries the tag.
			return isLoaded ? svnRevision : string.Empty;
		}
	}
}
