/*
 * Carries the inputs for one SelectGrid: the SQL to show, the form type, the caption text, and a
 * position and size, all set by its constructor.
 */
namespace TALLANIX.View
{
	public class SelectGridParam
	{
		public int x = 0;
		public int y = 0;
		public int width = 0;
		public int height = 0;

		public string sql = "";
		public string formType = "";
		public string description = "";


		public SelectGridParam(string sql, string formType, string description, int x, int y, int width, int height)
		{
			this.sql = sql;
			this.formType = formType;
			this.description = description;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
