namespace GarteTo.Charts.Windows.Forms
{
	using Framework;
	using Framework.Licensing;

	/// <summary>
	/// Предоставляет менеджеру лицензий перечень спроектированных лицензий 
	/// для контрола <see cref="ChartControl">ChartControl</see>.
	/// </summary>
	[ExcludeDocumentation]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DashboardLicenseProvider: 
		GarteToLicenseProvider
	{
	}
}
