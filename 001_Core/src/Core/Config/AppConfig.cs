using System;

namespace Core.Config
{
  public sealed class AppConfig : IConfig
  {
    /// <summary>
    /// Parses the whole text immediately, so the properties are set once construction returns.
    /// </summary>
    public AppConfig(string config)
    {
	  Parse(config);
    }

	public string ServerUrl { get; set; }
	public string Environment { get; set; }
	public string GameVersion { get; set; }

	private void Parse(string source)
	{
		// Split the source string by newline into an array of strings; a Windows line ending leaves
		// an empty string, not a carriage return on the value
		var configStrings = source.Split('\r', '\n');

		// Loop through the array, the element will be always string with '='
		// separator, therefore we have to split up the string, key on left,
		// value on right.
		foreach (var setting in configStrings)
		{
			// field[0] is the field name, field[1] is the field value
			var field = setting.Split('=');
			// Unknown keys are ignored and matching is case-insensitive; a later line with the
			// same key overwrites an earlier one.
			switch (field[0].ToLower())
			{
				case "environment":
					// A value containing '=' keeps only the text before its second '=', since only
					// field[1] is read.
					Environment = field[1];
					break;
				case "serverurl":
					ServerUrl = field[1];
					break;
				case "gameversion":
					GameVersion = field[1];
					break;
			}
		}
	}
  }
}
