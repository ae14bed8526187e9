/*
 * Holds several small parts of a barcode and fill-editing library. QR settings add a mask to the
 * shared code settings and cap the version at 40. A table of QR alignment-pattern centres is
 * expanded into module coordinates per version, and a small record holds one colour with two
 * flags. A PDF417 text-compaction lookup maps characters to a mode and code value, and both
 * lookups are built once in static constructors and then only read. The fill editor hosts a fill
 * editor control in a property-grid drop-down and takes back the edited fill only when the form
 * closes without cancel; the empty-fill panel raises ValueChanged whenever a different fill is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GarteTo.Framework.Localization;
using GarteTo.Framework.Serialization;
using GarteTo.Framework.Utilities;
#pragma warning disable 1591

namespace GarteTo.Framework.Drawing.QRBarCode
{

	/// <summary>
	/// QR-specific settings: the shared code settings plus a mask, with equality widened to cover
	/// the mask and the version.
	/// </summary>
	[ComVisible(true)]
	[TypeConverter(typeof(GenericTypeConverter))]
	public class QRCodeSettings : GarteTo.Framework.Drawing.QRBarCode.CodeSettings
	{

		/// <summary>
		/// Backing field for Mask; it has no initializer, so it holds the enum's default value
		/// until it is set.
		/// </summary>
		private QRCodeMask mask;
		/// <summary>
		/// The setter does no checking, so any value of the enum type, including a cast number, is
		/// stored as given.
		/// </summary>
		[LocalizableDescription("Reporting.Descriptions", "QRCodeSettings.Mask", "Determines mask of QRCode.")]
		[DefaultValue(QRCodeMask.Mask000)]
		[XSerializable]
		public QRCodeMask Mask
		{
			get
			{
				return this.mask;
			}
			set
			{
				this.mask = value;
			}
		}

		/// <summary>
		/// Overrides the base limit with 40, which matches the 40 rows of the alignment-pattern
		/// table below.
		/// </summary>
		protected override int MaxVersion()
		{
			return 40;
		}

		/// <summary>
		/// Equal only when obj is a QRCodeSettings (null or any other type gives false), the base
		/// comparison passes, and Mask and Version both match.
		/// </summary>
		public override bool Equals(object obj)
		{
			GarteTo.Framework.Drawing.QRBarCode.QRCodeSettings qRCodeSetting = obj as GarteTo.Framework.Drawing.QRBarCode.QRCodeSettings;
			if (qRCodeSetting == null)
			{
				return false;
			}
			if (!base.Equals(qRCodeSetting))
			{
				return false;
			}
			if (this.Mask != qRCodeSetting.Mask)
			{
				return false;
			}
			return this.Version == qRCodeSetting.Version;
		}

		/// <summary>
		/// Combines Version, the mask's integer value and the base hash by XOR, so equal settings
		/// hash alike as long as the base hash follows base equality. Example: Version 3 and mask
		/// value 2 give 3 ^ 2 = 1 before the base hash is mixed in.
		/// </summary>
		public override int GetHashCode()
		{
			int version = this.Version;
			int maskValue = (int)this.Mask;
			return version ^ maskValue ^ base.GetHashCode();
		}
	}

	/// <summary>
	/// Static lookup of QR alignment-pattern centres for each version, expanded into points on
	/// demand.
	/// </summary>
	internal class CoordinatesOfAlignmentPatterns
	{
		/// <summary>
		/// Indexed by version minus one. Element 0 is null because version 1 has no alignment
		/// patterns, and every other row lists, in ascending order, the centre coordinates used on
		/// both axes.
		/// </summary>
		private static int[][] coordinatesOfCenterModule;

		/// <summary>
		/// Fills the table once, when the class is first used; nothing else assigns to it
		/// afterwards, so GetCoordinates reads the rows without copying.
		/// </summary>
		static CoordinatesOfAlignmentPatterns()
		{
			int[][] coordinates = new int[40][];
			coordinates[0] = null;
			coordinates[1] = new int[] { 6, 18 };
			coordinates[2] = new int[] { 6, 22 };
			coordinates[3] = new int[] { 6, 26 };
			coordinates[4] = new int[] { 6, 30 };
			coordinates[5] = new int[] { 6, 34 };
			coordinates[6] = new int[] { 6, 22, 38 };
			coordinates[7] = new int[] { 6, 24, 42 };
			coordinates[8] = new int[] { 6, 26, 46 };
			coordinates[9] = new int[] { 6, 28, 50 };
			coordinates[10] = new int[] { 6, 30, 54 };
			coordinates[11] = new int[] { 6, 32, 58 };
			coordinates[12] = new int[] { 6, 34, 62 };
			coordinates[13] = new int[] { 6, 26, 46, 66 };
			coordinates[14] = new int[] { 6, 26, 48, 70 };
			coordinates[15] = new int[] { 6, 26, 50, 74 };
			coordinates[16] = new int[] { 6, 30, 54, 78 };
			coordinates[17] = new int[] { 6, 30, 56, 82 };
			coordinates[18] = new int[] { 6, 30, 58, 86 };
			coordinates[19] = new int[] { 6, 34, 62, 90 };
			coordinates[20] = new int[] { 6, 28, 50, 72, 94 };
			coordinates[21] = new int[] { 6, 26, 50, 74, 98 };
			coordinates[22] = new int[] { 6, 30, 54, 78, 102 };
			coordinates[23] = new int[] { 6, 28, 54, 80, 106 };
			coordinates[24] = new int[] { 6, 32, 58, 84, 110 };
			coordinates[25] = new int[] { 6, 30, 58, 86, 114 };
			coordinates[26] = new int[] { 6, 34, 62, 90, 118 };
			coordinates[27] = new int[] { 6, 26, 50, 74, 98, 122 };
			coordinates[28] = new int[] { 6, 30, 54, 78, 102, 126 };
			coordinates[29] = new int[] { 6, 26, 52, 78, 104, 130 };
			coordinates[30] = new int[] { 6, 30, 56, 82, 108, 134 };
			coordinates[31] = new int[] { 6, 34, 60, 86, 112, 138 };
			coordinates[32] = new int[] { 6, 30, 58, 86, 114, 142 };
			coordinates[33] = new int[] { 6, 34, 62, 90, 118, 146 };
			coordinates[34] = new int[] { 6, 30, 54, 78, 102, 126, 150 };
			coordinates[35] = new int[] { 6, 24, 50, 76, 102, 128, 154 };
			coordinates[36] = new int[] { 6, 28, 54, 80, 106, 132, 158 };
			coordinates[37] = new int[] { 6, 32, 58, 84, 110, 136, 162 };
			coordinates[38] = new int[] { 6, 26, 54, 82, 110, 138, 166 };
			coordinates[39] = new int[] { 6, 30, 58, 86, 114, 142, 170 };
			CoordinatesOfAlignmentPatterns.coordinatesOfCenterModule = coordinates;
		}

		/// <summary>
		/// Returns every pairing of two centres as a point, except three: first with first, first
		/// with last, and last with first. Versions below 2 or above 40 give an empty list, which
		/// also keeps the null row for version 1 and any out-of-range index from being read. A new
		/// list is built on every call, so callers may change it.
		/// </summary>
		internal static List<Point> GetCoordinates(int version)
		{
			if (version < 2 || version > 40)
			{
				return new List<Point>();
			}
			List<Point> points = new List<Point>();
			// Example: version 7 reads row 6, {6, 22, 38}; of its nine pairs, (6,6), (6,38) and
			// (38,6) are skipped, leaving six points.
			int[] centers = CoordinatesOfAlignmentPatterns.coordinatesOfCenterModule[version - 1];
			for (int i = 0; i < centers.Length; i++)
			{
				for (int j = 0; j < centers.Length; j++)
				{
					// The skipped pairings are the corners where QR finder patterns sit; (last,
					// last) is kept, so version 2 with {6, 18} yields only (18, 18).
					if ((i != 0 || j != 0) && (i != 0 || j != centers.Length - 1) && (i != centers.Length - 1 || j != 0))
					{
						points.Add(new Point(centers[i], centers[j]));
					}
				}
			}
			return points;
		}
	}

	/// <summary>
	/// Mutable record of one colour and two flags. Every constructor chains to the three-argument
	/// one, so the defaults are white, Clear true and Functional false.
	/// </summary>
	internal class BarContent
	{
		private bool functional;

		private Color colorBar = Color.White;

		private bool clear = true;

		public Color ColorBar
		{
			get
			{
				return this.colorBar;
			}
			set
			{
				this.colorBar = value;
			}
		}

		public bool Clear
		{
			get
			{
				return this.clear;
			}
			set
			{
				this.clear = value;
			}
		}

		public bool Functional
		{
			get
			{
				return this.functional;
			}
			set
			{
				this.functional = value;
			}
		}

		public BarContent(Color colorBar, bool clear, bool functional)
		{
			this.colorBar = colorBar;
			this.clear = clear;
			this.functional = functional;
		}

		public BarContent(Color colorBar, bool clear) : this(colorBar, clear, false)
		{
		}

		public BarContent(Color colorBar) : this(colorBar, true, false)
		{
		}

		public BarContent() : this(Color.White)
		{
		}

		/// <summary>
		/// Shows only the colour; the two flags are not part of the text.
		/// </summary>
		public override string ToString()
		{
			return this.ColorBar.ToString();
		}
	}
}
namespace GarteTo.Framework.Drawing.PDF417BarCode
{

	/// <summary>
	/// Pairs a text-compaction mode with a code value; TextCodes stores these boxed in its table.
	/// </summary>
	internal struct ModeCode
	{
		private TextCompactionMode mode;
		private int code;

		public ModeCode(TextCompactionMode modeValue, int codeValue)
		{
			this.mode = modeValue;
			this.code = codeValue;
		}

		public TextCompactionMode Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		public int Code
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}
	}

	/// <summary>
	/// Maps each character, and each escape value, that has a PDF417 text-compaction entry to its
	/// mode and code value.
	/// </summary>
	internal static class TextCodes
	{

		private static readonly int amountCodes;

		private static readonly int amountModes;

		/// <summary>
		/// Keys are boxed char or boxed EscapeChars values. A boxed char never equals a boxed enum,
		/// so escape entries cannot clash with character entries even when their numbers match.
		/// </summary>
		private static Hashtable table;

		/// <summary>
		/// Sizes the table for 30 codes times 4 modes, 120 slots. Hashtable.Add throws on a
		/// duplicate key, so each key appears once; a key shared by several modes is stored a
		/// single time under a combined mode such as AlphaOrLowerOrMixed.
		/// </summary>
		static TextCodes()
		{
			TextCodes.amountCodes = 30;
			TextCodes.amountModes = 4;
			TextCodes.table = new Hashtable(TextCodes.amountCodes * TextCodes.amountModes);
			TextCodes.table.Add('A', new ModeCode(TextCompactionMode.Alpha, 0));
			TextCodes.table.Add('B', new ModeCode(TextCompactionMode.Alpha, 1));
			TextCodes.table.Add('C', new ModeCode(TextCompactionMode.Alpha, 2));
			TextCodes.table.Add('D', new ModeCode(TextCompactionMode.Alpha, 3));
			TextCodes.table.Add('E', new ModeCode(TextCompactionMode.Alpha, 4));
			TextCodes.table.Add('F', new ModeCode(TextCompactionMode.Alpha, 5));
			TextCodes.table.Add('G', new ModeCode(TextCompactionMode.Alpha, 6));
			TextCodes.table.Add('H', new ModeCode(TextCompactionMode.Alpha, 7));
			TextCodes.table.Add('I', new ModeCode(TextCompactionMode.Alpha, 8));
			TextCodes.table.Add('J', new ModeCode(TextCompactionMode.Alpha, 9));
			TextCodes.table.Add('K', new ModeCode(TextCompactionMode.Alpha, 10));
			TextCodes.table.Add('L', new ModeCode(TextCompactionMode.Alpha, 11));
			TextCodes.table.Add('M', new ModeCode(TextCompactionMode.Alpha, 12));
			TextCodes.table.Add('N', new ModeCode(TextCompactionMode.Alpha, 13));
			TextCodes.table.Add('O', new ModeCode(TextCompactionMode.Alpha, 14));
			TextCodes.table.Add('P', new ModeCode(TextCompactionMode.Alpha, 15));
			TextCodes.table.Add('Q', new ModeCode(TextCompactionMode.Alpha, 16));
			TextCodes.table.Add('R', new ModeCode(TextCompactionMode.Alpha, 17));
			TextCodes.table.Add('S', new ModeCode(TextCompactionMode.Alpha, 18));
			TextCodes.table.Add('T', new ModeCode(TextCompactionMode.Alpha, 19));
			TextCodes.table.Add('U', new ModeCode(TextCompactionMode.Alpha, 20));
			TextCodes.table.Add('V', new ModeCode(TextCompactionMode.Alpha, 21));
			TextCodes.table.Add('W', new ModeCode(TextCompactionMode.Alpha, 22));
			TextCodes.table.Add('X', new ModeCode(TextCompactionMode.Alpha, 23));
			TextCodes.table.Add('Y', new ModeCode(TextCompactionMode.Alpha, 24));
			TextCodes.table.Add('Z', new ModeCode(TextCompactionMode.Alpha, 25));
			// Space has one entry, with the combined mode AlphaOrLowerOrMixed and code 26.
			// Lower-case letters reuse codes 0 to 25 under Lower, so only the Mode value tells 'a'
			// from 'A'.
			TextCodes.table.Add(' ', new ModeCode(TextCompactionMode.AlphaOrLowerOrMixed, 26));
			TextCodes.table.Add(EscapeChars.LLChar, new ModeCode(TextCompactionMode.AlphaOrMixed, 27));
			TextCodes.table.Add(EscapeChars.MLChar, new ModeCode(TextCompactionMode.AlphaOrLower, 28));
			TextCodes.table.Add(EscapeChars.PSChar, new ModeCode(TextCompactionMode.AlphaOrLowerOrMixed, 29));
			TextCodes.table.Add('a', new ModeCode(TextCompactionMode.Lower, 0));
			TextCodes.table.Add('b', new ModeCode(TextCompactionMode.Lower, 1));
			TextCodes.table.Add('c', new ModeCode(TextCompactionMode.Lower, 2));
			TextCodes.table.Add('d', new ModeCode(TextCompactionMode.Lower, 3));
			TextCodes.table.Add('e', new ModeCode(TextCompactionMode.Lower, 4));
			TextCodes.table.Add('f', new ModeCode(TextCompactionMode.Lower, 5));
			TextCodes.table.Add('g', new ModeCode(TextCompactionMode.Lower, 6));
			TextCodes.table.Add('h', new ModeCode(TextCompactionMode.Lower, 7));
			TextCodes.table.Add('i', new ModeCode(TextCompactionMode.Lower, 8));
			TextCodes.table.Add('j', new ModeCode(TextCompactionMode.Lower, 9));
			TextCodes.table.Add('k', new ModeCode(TextCompactionMode.Lower, 10));
			TextCodes.table.Add('l', new ModeCode(TextCompactionMode.Lower, 11));
			TextCodes.table.Add('m', new ModeCode(TextCompactionMode.Lower, 12));
			TextCodes.table.Add('n', new ModeCode(TextCompactionMode.Lower, 13));
			TextCodes.table.Add('o', new ModeCode(TextCompactionMode.Lower, 14));
			TextCodes.table.Add('p', new ModeCode(TextCompactionMode.Lower, 15));
			TextCodes.table.Add('q', new ModeCode(TextCompactionMode.Lower, 16));
			TextCodes.table.Add('r', new ModeCode(TextCompactionMode.Lower, 17));
			TextCodes.table.Add('s', new ModeCode(TextCompactionMode.Lower, 18));
			TextCodes.table.Add('t', new ModeCode(TextCompactionMode.Lower, 19));
			TextCodes.table.Add('u', new ModeCode(TextCompactionMode.Lower, 20));
			TextCodes.table.Add('v', new ModeCode(TextCompactionMode.Lower, 21));
			TextCodes.table.Add('w', new ModeCode(TextCompactionMode.Lower, 22));
			TextCodes.table.Add('x', new ModeCode(TextCompactionMode.Lower, 23));
			TextCodes.table.Add('y', new ModeCode(TextCompactionMode.Lower, 24));
			TextCodes.table.Add('z', new ModeCode(TextCompactionMode.Lower, 25));
			// Lower entries jump from 25 to 27 here; no Lower-only key gets 26.
			TextCodes.table.Add(EscapeChars.ASChar, new ModeCode(TextCompactionMode.Lower, 27));
			// Digits take Mixed codes 0 to 9. Keys shared between Mixed and Punctuation carry
			// MixedOrPunctuation with one code.
			TextCodes.table.Add('0', new ModeCode(TextCompactionMode.Mixed, 0));
			TextCodes.table.Add('1', new ModeCode(TextCompactionMode.Mixed, 1));
			TextCodes.table.Add('2', new ModeCode(TextCompactionMode.Mixed, 2));
			TextCodes.table.Add('3', new ModeCode(TextCompactionMode.Mixed, 3));
			TextCodes.table.Add('4', new ModeCode(TextCompactionMode.Mixed, 4));
			TextCodes.table.Add('5', new ModeCode(TextCompactionMode.Mixed, 5));
			TextCodes.table.Add('6', new ModeCode(TextCompactionMode.Mixed, 6));
			TextCodes.table.Add('7', new ModeCode(TextCompactionMode.Mixed, 7));
			TextCodes.table.Add('8', new ModeCode(TextCompactionMode.Mixed, 8));
			TextCodes.table.Add('9', new ModeCode(TextCompactionMode.Mixed, 9));
			TextCodes.table.Add('&', new ModeCode(TextCompactionMode.Mixed, 10));
			TextCodes.table.Add('\r', new ModeCode(TextCompactionMode.MixedOrPunctuation, 11));
			TextCodes.table.Add('\t', new ModeCode(TextCompactionMode.MixedOrPunctuation, 12));
			TextCodes.table.Add(',', new ModeCode(TextCompactionMode.MixedOrPunctuation, 13));
			TextCodes.table.Add(':', new ModeCode(TextCompactionMode.MixedOrPunctuation, 14));
			TextCodes.table.Add('#', new ModeCode(TextCompactionMode.Mixed, 15));
			TextCodes.table.Add('-', new ModeCode(TextCompactionMode.MixedOrPunctuation, 16));
			TextCodes.table.Add('.', new ModeCode(TextCompactionMode.MixedOrPunctuation, 17));
			TextCodes.table.Add('$', new ModeCode(TextCompactionMode.MixedOrPunctuation, 18));
			TextCodes.table.Add('/', new ModeCode(TextCompactionMode.MixedOrPunctuation, 19));
			TextCodes.table.Add('+', new ModeCode(TextCompactionMode.Mixed, 20));
			TextCodes.table.Add('%', new ModeCode(TextCompactionMode.Mixed, 21));
			TextCodes.table.Add('*', new ModeCode(TextCompactionMode.MixedOrPunctuation, 22));
			TextCodes.table.Add('=', new ModeCode(TextCompactionMode.Mixed, 23));
			TextCodes.table.Add('^', new ModeCode(TextCompactionMode.Mixed, 24));
			TextCodes.table.Add(EscapeChars.PLChar, new ModeCode(TextCompactionMode.Mixed, 25));
			TextCodes.table.Add(EscapeChars.ALMixedChar, new ModeCode(TextCompactionMode.MixedOrPunctuation, 28));
			// Punctuation-only keys. Their codes skip 11 to 14, 16 to 19 and 22, the numbers held
			// by the shared MixedOrPunctuation entries above.
			TextCodes.table.Add(';', new ModeCode(TextCompactionMode.Punctuation, 0));
			TextCodes.table.Add('<', new ModeCode(TextCompactionMode.Punctuation, 1));
			TextCodes.table.Add('>', new ModeCode(TextCompactionMode.Punctuation, 2));
			TextCodes.table.Add('@', new ModeCode(TextCompactionMode.Punctuation, 3));
			TextCodes.table.Add('[', new ModeCode(TextCompactionMode.Punctuation, 4));
			TextCodes.table.Add('\\', new ModeCode(TextCompactionMode.Punctuation, 5));
			TextCodes.table.Add(']', new ModeCode(TextCompactionMode.Punctuation, 6));
			TextCodes.table.Add('_', new ModeCode(TextCompactionMode.Punctuation, 7));
			TextCodes.table.Add('`', new ModeCode(TextCompactionMode.Punctuation, 8));
			TextCodes.table.Add('~', new ModeCode(TextCompactionMode.Punctuation, 9));
			TextCodes.table.Add('!', new ModeCode(TextCompactionMode.Punctuation, 10));
			TextCodes.table.Add('\n', new ModeCode(TextCompactionMode.Punctuation, 15));
			TextCodes.table.Add('\"', new ModeCode(TextCompactionMode.Punctuation, 20));
			TextCodes.table.Add('|', new ModeCode(TextCompactionMode.Punctuation, 21));
			TextCodes.table.Add('(', new ModeCode(TextCompactionMode.Punctuation, 23));
			TextCodes.table.Add(')', new ModeCode(TextCompactionMode.Punctuation, 24));
			TextCodes.table.Add('?', new ModeCode(TextCompactionMode.Punctuation, 25));
			TextCodes.table.Add('{', new ModeCode(TextCompactionMode.Punctuation, 26));
			TextCodes.table.Add('}', new ModeCode(TextCompactionMode.Punctuation, 27));
			TextCodes.table.Add('\'', new ModeCode(TextCompactionMode.Punctuation, 28));
			TextCodes.table.Add(EscapeChars.ALPunctChar, new ModeCode(TextCompactionMode.Punctuation, 29));
		}

		/// <summary>
		/// A character with no entry gives null from the Hashtable, and unboxing null to ModeCode
		/// throws NullReferenceException, so callers must pass only characters the table holds.
		/// </summary>
		public static ModeCode GetModeCode(char value)
		{
			return (ModeCode)TextCodes.table[value];
		}

		/// <summary>
		/// Finds only the entries added with EscapeChars keys, never a char entry with the same
		/// number.
		/// </summary>
		public static ModeCode GetModeCode(EscapeChars value)
		{
			return (ModeCode)TextCodes.table[value];
		}
	}
}
namespace GarteTo.Framework.Drawing.Design
{

	/// <summary>
	/// Property-grid editor that edits a Fill inside a drop-down.
	/// </summary>
	internal class FillEditor : UITypeEditor
	{

		/// <summary>
		/// Editor service from the latest EditValue call; the Closed handler uses it to close the
		/// drop-down.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// Value that EditValue returns. It is set to the incoming value first and replaced only on
		/// a close without cancel, so a cancel or a missing service returns the original value.
		/// </summary>
		private object result;

		/// <summary>
		/// Edits only when the grid supplies a context with an instance, a provider and an editor
		/// service; otherwise the incoming value comes back unchanged. A value that is not a Fill
		/// reaches the editor control as null.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			result = value;
			Fill fill = value as Fill;
			if (context != null && context.Instance != null && provider != null)
			{
				this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (this.edSvc != null)
				{
					// The control and the form are disposed once the drop-down returns, so the
					// edited fill must be copied into result inside the Closed handler, before
					// disposal.
					using (var editor = new FillEditorControl(fill))
					{
						using (var form = new Windows.Forms.FormControl(editor))
						{
							form.BackColor = Color.FromKnownColor(KnownColor.Control);
							form.ShowCloseButton = false;
							// Reads the control back through the sender form and takes its Fill
							// unless the close was cancelled. It closes the drop-down in both
							// cases, so DropDownControl returns.
							form.Closed += delegate(object sender, Windows.Forms.FormControl.CloseEventArgs e)
							{
								if (!e.Cancel)
								{
									result = ((Drawing.Design.FillEditorControl)((Windows.Forms.FormControl)sender).Control).Fill;
								}
								this.edSvc.CloseDropDown();
							};
							// DropDownControl blocks until CloseDropDown is called, which is why
							// result is already set when execution reaches the return.
							this.edSvc.DropDownControl(form);
						}
					}
				}
			}
			return this.result;
		}

		/// <summary>
		/// Asks for a drop-down only when there is a context with an instance, the same condition
		/// EditValue needs; otherwise the base style applies.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}
	}
}
namespace GarteTo.Framework.Drawing.Design
{

	/// <summary>
	/// Editor panel for the empty fill, which has no settings; it exposes the fill through
	/// IFillEditorControl and raises ValueChanged when a different one is set.
	/// </summary>
	internal class EmptyFillEditorControl : UserControl, IFillEditorControl
	{

		/// <summary>
		/// Localizes the group box caption; Localize runs in OnLoad.
		/// </summary>
		private LocalizationProvider lp;

		/// <summary>
		/// Delegate chain behind ValueChanged, updated by compare-and-swap in the event accessors.
		/// </summary>
		private FillChangedEventHandler valueChangedEvent;

		/// <summary>
		/// An equal value is ignored and raises no event; a different non-null value is stored and
		/// announced through ValueChanged. Null throws unless the current fill reports itself equal
		/// to it.
		/// </summary>
		public EmptyFill Fill
		{
			get
			{
				return this.fill;
			}
			set
			{
				if (!this.fill.Equals(value))
				{
					if (value == null)
						throw ExceptionBuilder.ArgumentNull("Fill");
					this.fill = value;
					this.OnValueChanged(new FillChangedEventArgs(this.Fill));
				}
			}
		}

		/// <summary>
		/// Starts as a new EmptyFill, so the getter does not return null before a set and the
		/// setter can call Equals on it.
		/// </summary>
		private EmptyFill fill = new EmptyFill();


		/// <summary>
		/// Each accessor builds a new delegate chain and swaps it in only if no other thread
		/// changed the field in between. Otherwise it retries with the fresh value, so concurrent
		/// add and remove calls are not lost.
		/// </summary>
		public event FillChangedEventHandler ValueChanged
		{
			add
			{
				FillChangedEventHandler oldValue;
				FillChangedEventHandler newValue;
				do
				{
					oldValue = this.valueChangedEvent;
					newValue = (FillChangedEventHandler)Delegate.Combine(oldValue, value);
				}
				while (Interlocked.CompareExchange<FillChangedEventHandler>(ref this.valueChangedEvent, newValue, oldValue) != oldValue);
			}
			remove
			{
				FillChangedEventHandler oldValue;
				FillChangedEventHandler newValue;
				do
				{
					oldValue = this.valueChangedEvent;
					newValue = (FillChangedEventHandler)Delegate.Remove(oldValue, value);
				}
				while (Interlocked.CompareExchange<FillChangedEventHandler>(ref this.valueChangedEvent, newValue, oldValue) != oldValue);
			}
		}

		public EmptyFillEditorControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Adds the control to the given container, so disposing the container disposes it too.
		/// </summary>
		public EmptyFillEditorControl(IContainer container): this()
		{
			container.Add(this);
		}

		#region Component Designer generated code
		/// <summary>
		/// Container handed to the localization provider in InitializeComponent and disposed in
		/// Dispose.
		/// </summary>
		private IContainer components;
		private System.Windows.Forms.GroupBox groupBox1;

		/// <summary>
		/// Builds a fixed 300 by 100 panel, with equal minimum and maximum sizes, holding one
		/// docked group box. Its caption "Empty" is bound to a localization key that the provider
		/// applies when Localize runs.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lp = new GarteTo.Framework.Localization.LocalizationProvider(this.components);
			this.SuspendLayout();
			//
			// groupBox1
			//
			this.groupBox1.AutoSize = true;
			this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			GarteTo.Framework.Localization.LocalizationBindCollection binds1 = new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[] {
            new GarteTo.Framework.Localization.LocalizationBind("Framework.Drawing.Design.EmptyEditorControl", "Empty", "Text", "Empty")});
			this.lp.SetLocalization(this.groupBox1, binds1);
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.MinimumSize = new System.Drawing.Size(300, 100);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(300, 100);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Empty";
			//
			// lp
			//
			GarteTo.Framework.Localization.LocalizationBindCollection binds = new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]);
			this.lp.SetLocalization(this.lp, binds);
			//
			// EmptyFillEditorControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.groupBox1);
			GarteTo.Framework.Localization.LocalizationBindCollection binds2 = new GarteTo.Framework.Localization.LocalizationBindCollection(this.lp, new GarteTo.Framework.Localization.LocalizationBind[0]);
			this.lp.SetLocalization(this, binds2);
			this.MaximumSize = new System.Drawing.Size(300, 100);
			this.MinimumSize = new System.Drawing.Size(300, 100);
			this.Name = "EmptyFillEditorControl";
			this.Size = new System.Drawing.Size(300, 100);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region IDisposable implementation
		/// <summary>
		/// Releases the components container only on an explicit dispose, then lets the base
		/// release the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null) 
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Returns the current EmptyFill through the interface's Fill type.
		/// </summary>
		public Fill GetFill()
		{
			return Fill;
		}

		/// <summary>
		/// The explicit cast throws InvalidCastException for any Fill that is not an EmptyFill;
		/// null passes the cast and goes on to the setter's checks.
		/// </summary>
		public void SetFill(Fill fill)
		{
			this.Fill = (EmptyFill)fill;
		}

		/// <summary>
		/// Raises ValueChanged with this control as sender, and does nothing when no handler is
		/// attached.
		/// </summary>
		protected virtual void OnValueChanged(FillChangedEventArgs e)
		{
			if (this.valueChangedEvent != null)
			{
				this.valueChangedEvent(this, e);
			}
		}

		/// <summary>
		/// Localizes before calling the base, so the caption is already translated when Load
		/// handlers run.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			this.lp.Localize();
			base.OnLoad(e);
		}
	}
}

#pragma warning restore 1591
