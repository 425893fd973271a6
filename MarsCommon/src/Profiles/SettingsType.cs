namespace Mars.Common.Profiles
{
	public enum SettingsType
	{
		/// <summary>Kept in profiles and between runs.</summary>
		Gui,
		/// <summary>Kept in profiles and between runs.</summary>
		UserSetting,
		/// <summary>Kept only during this run: not written to disk, not put in profiles.</summary>
		CustomCpIgnore
	}
}
