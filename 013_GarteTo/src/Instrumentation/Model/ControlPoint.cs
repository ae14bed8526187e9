using System;
using System.Runtime.InteropServices;
using GarteTo.Framework.Drawing;
using GarteTo.Framework.Expressions;
using GarteTo.Framework.Model.Design;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Drawing.Design;
using GarteTo.Framework.Utilities;
using GarteTo.Framework.Localization;

namespace GarteTo.Instrumentation.Model
{
	#region PointMode
	/// <summary>
	/// Defines how the control point will be treated by the system.
	/// </summary>
	[ ComVisible(true) ]
	public enum PointMode
	{
		/// <summary>
		/// Specifies that the point is changed while control's been moving as a whole.
		/// </summary>
		Move,

		/// <summary>
		/// Specifies that the point is changed while control's been reshaping.
		/// </summary>
		Reshape,
		/// <summary>
		/// The point itself is moved (cursor: MovePoint); the other modes name the cursor of a
		/// point that resizes or rotates its element.
		/// </summary>
		MovePoint,
		SizeWE,
		SizeNS,
		SizeNWSE,
		SizeNESW,
		Rotate,
		RotatePoint
	}
	#endregion

	#region ControlPointAttribute
	/// <summary>
	/// This marks a property as a control point. The mode and move flag are fixed at construction.
	/// DependsOn starts as an empty array, so readers can iterate without a null check unless a
	/// caller assigns null.
	/// </summary>
	[ ComVisible(true) ]
	public sealed class ControlPointAttribute : Attribute
	{
		#region public ControlPointAttribute( PointMode pointMode, bool useInMoveOperation )
		public ControlPointAttribute( PointMode pointMode, bool useInMoveOperation )
		{
			this.useInMoveOperation = useInMoveOperation;
            this.pointMode = pointMode;
		}
		#endregion

		#region public PointMode PointMode { get; }
		public PointMode PointMode
		{
			get { return pointMode; }
		}
		#endregion

		#region public bool UseInMoveOperation { get; }
		public bool UseInMoveOperation
		{
			get { return useInMoveOperation; }
		}
		#endregion

		#region public string[] DependsOn { get; set; }
		public string[] DependsOn
		{
			get { return dependsOn; }
			set { dependsOn = value; }
		}
		#endregion

		#region private members
		private PointMode pointMode;
		private bool useInMoveOperation;
		private string[] dependsOn = new string[0];
		#endregion
	}
	#endregion
}
