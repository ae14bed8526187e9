using System;
using System.ComponentModel;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;

namespace GarteTo.Reporting.Data
{
	/// <summary>
	/// Gives the data sources a report reads by name.
	/// </summary>
	public interface IDataSourceManager
	{
		object GetDataSource(string name);
		string[] GetKnownDataSourceNames();
		object[] GetDataSources();
	}

	/// <summary>
	/// A data object that creates its own navigator.
	/// </summary>
	public interface IDataSource
	{
		DataNavigator GetDataNavigator();
	}

	/// <summary>
	/// A data source stored in the report template itself (for example a SQL query).
	/// </summary>
	public abstract class DocumentDataSource : IDataSource, ICloneable
	{
		private string name = string.Empty;

		[XSerializable]
		[DefaultValue("")]
		[Category("Design")]
		[LocalizableDescription("Reporting.Descriptions", "DocumentDataSource.Name", "Determines the name of the data source.")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public abstract DataNavigator GetDataNavigator();

		/// <summary>
		/// A copy for editing; subclasses copy their own settings.
		/// </summary>
		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
