namespace SwissAddonFramework.License
{
	/// <summary>A plugin that runs only for a licensed user; it is handed its licence.</summary>
	public interface INeedsLicense
	{
		object LicenseInformation { set; }
	}
}
