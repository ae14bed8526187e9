using System;
using System.Collections;
using System.Drawing;
using System.IO;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Excel.BiffRecords
{
	internal enum TypeBOF
	{
		WorkbookGlobals = 0x0005,
		Worksheet = 0x0010
	}

	/// <summary>
	/// BOF (0x0809): starts the workbook globals or a worksheet, BIFF8.
	/// </summary>
	internal class BofRecord : BiffRecord
	{
		private TypeBOF type;

		public BofRecord(TypeBOF type)
		{
			this.type = type;
		}

		public TypeBOF Type { get { return type; } }

		public override int IdRecord { get { return 0x0809; } }

		public override int Length { get { return 4 + 16; } }

		protected override void WriteRecord(BinaryWriter writer)
		{
			writer.Write((UInt16)0x0600);       // BIFF8
			writer.Write((UInt16)type);
			writer.Write((UInt16)0x0DBB);       // build
			writer.Write((UInt16)0x07CC);       // build year
			writer.Write((UInt32)0);            // file history
			writer.Write((UInt32)0x0006);       // lowest version
		}
	}

	/// <summary>
	/// EOF (0x000A): ends the globals or a sheet.
	/// </summary>
	internal class EofRecord : BiffRecord
	{
		public override int IdRecord { get { return 0x000A; } }

		public override int Length { get { return 4; } }

		protected override void WriteRecord(BinaryWriter writer)
		{
		}
	}

	/// <summary>
	/// BOUNDSHEET (0x0085): name of a sheet and the stream position of its BOF.
	/// </summary>
	internal class BoundSheetRecord : BiffRecord
	{
		private string name;
		private int position;

		public BoundSheetRecord(string name)
		{
			this.name = name.Length > 31 ? name.Substring(0, 31) : name;
		}

		public int Position { get { return position; } set { position = value; } }

		public override int IdRecord { get { return 0x0085; } }

		public override int Length { get { return 4 + 6 + ByteInString(name); } }

		protected override void WriteRecord(BinaryWriter writer)
		{
			writer.Write((UInt32)position);
			writer.Write((byte)0);              // visible
			writer.Write((byte)0);              // worksheet
			WriteString(name, writer);
		}
	}

	/// <summary>
	/// FONT (0x0031). Equal fonts (same description and colour) share one record.
	/// </summary>
	internal class FontRecord : BiffRecord
	{
		private FontDescriptor font;
		private int colorIndex;

		public FontRecord(FontDescriptor font, int colorIndex)
		{
			this.font = font;
			this.colorIndex = colorIndex;
		}

		public override int IdRecord { get { return 0x0031; } }

		public override int Length { get { return 4 + 14 + ByteInString(font.FamilyName); } }

		protected override void WriteRecord(BinaryWriter writer)
		{
			UInt16 options = 0;
			if(font.Bold == FontStyleMode.On) options |= 0x01;
			if(font.Italic == FontStyleMode.On) options |= 0x02;
			if(font.Strikeout == FontStyleMode.On) options |= 0x08;
			writer.Write((UInt16)Math.Round(font.Size * 20));    // height in twips
			writer.Write(options);
			writer.Write((UInt16)colorIndex);
			writer.Write((UInt16)(font.Bold == FontStyleMode.On ? 700 : 400));
			writer.Write((UInt16)0);            // no super/subscript
			writer.Write((byte)(font.Underline == FontStyleMode.On ? 1 : 0));
			writer.Write((byte)0);              // family
			writer.Write((byte)0);              // character set
			writer.Write((byte)0);
			WriteString(font.FamilyName, writer);
		}

		public override bool Equals(object obj)
		{
			FontRecord other = obj as FontRecord;
			return other != null && other.colorIndex == colorIndex && other.font.Equals(font);
		}

		public override int GetHashCode()
		{
			return font.GetHashCode() ^ colorIndex;
		}
	}

	/// <summary>
	/// PALETTE (0x0092): the 56 custom colours. Colours are taken in the order they are asked
	/// for, at indices 8..63; once all are used, the nearest one is given.
	/// </summary>
	internal class PaletteRecord : BiffRecord
	{
		private const int FirstIndex = 8;
		private const int Size = 56;
		private ArrayList colors = new ArrayList();

		public int IndexOfColor(Color color)
		{
			int argb = Color.FromArgb(255, color).ToArgb();
			int index = colors.IndexOf(argb);
			if(index < 0)
			{
				if(colors.Count < Size)
					index = colors.Add(argb);
				else
					index = Nearest(Color.FromArgb(argb));
			}
			return index + FirstIndex;
		}

		private int Nearest(Color color)
		{
			int best = 0;
			int bestDistance = int.MaxValue;
			for(int i = 0; i < colors.Count; i++)
			{
				Color c = Color.FromArgb((int)colors[i]);
				int d = (c.R - color.R) * (c.R - color.R) + (c.G - color.G) * (c.G - color.G) + (c.B - color.B) * (c.B - color.B);
				if(d < bestDistance)
				{
					bestDistance = d;
					best = i;
				}
			}
			return best;
		}

		public override int IdRecord { get { return 0x0092; } }

		public override int Length { get { return 4 + 2 + Size * 4; } }

		protected override void WriteRecord(BinaryWriter writer)
		{
			writer.Write((UInt16)Size);
			for(int i = 0; i < Size; i++)
			{
				Color c = i < colors.Count ? Color.FromArgb((int)colors[i]) : Color.Black;
				writer.Write(c.R);
				writer.Write(c.G);
				writer.Write(c.B);
				writer.Write((byte)0);
			}
		}
	}

	/// <summary>
	/// COLINFO (0x007D): the width of a range of columns, in characters.
	/// </summary>
	internal class ColInfoRecord : BiffRecord
	{
		private int width;
		private int firstCol;
		private int lastCol;

		public ColInfoRecord(int width, int firstCol, int lastCol)
		{
			this.width = width;
			this.firstCol = firstCol;
			this.lastCol = lastCol;
		}

		public override int IdRecord { get { return 0x007D; } }

		public override int Length { get { return 4 + 12; } }

		protected override void WriteRecord(BinaryWriter writer)
		{
			writer.Write((UInt16)firstCol);
			writer.Write((UInt16)lastCol);
			writer.Write((UInt16)Math.Min(0xFFFF, width * 256));
			writer.Write((UInt16)0x0F);         // default cell format
			writer.Write((UInt16)0);
			writer.Write((UInt16)0);
		}
	}

	/// <summary>
	/// MERGEDCELLS (0x00E5): up to 1027 merged ranges; a full record refuses more.
	/// </summary>
	internal class MergeCellRecord : BiffRecord
	{
		private const int MaxRanges = 1027;
		private ArrayList ranges = new ArrayList();

		public bool IsEmpty { get { return ranges.Count == 0; } }

		/// <summary>
		/// The rectangle holds the first column and row (0-based) and the width and height less
		/// one.
		/// </summary>
		public bool AddRange(Rectangle range)
		{
			if(ranges.Count >= MaxRanges)
				return false;
			ranges.Add(range);
			return true;
		}

		public override int IdRecord { get { return 0x00E5; } }

		public override int Length { get { return 4 + 2 + ranges.Count * 8; } }

		protected override void WriteRecord(BinaryWriter writer)
		{
			writer.Write((UInt16)ranges.Count);
			foreach(Rectangle r in ranges)
			{
				writer.Write((UInt16)r.Top);
				writer.Write((UInt16)r.Bottom);
				writer.Write((UInt16)r.Left);
				writer.Write((UInt16)r.Right);
			}
		}
	}

	/// <summary>
	/// A page margin record, the margin in inches.
	/// </summary>
	internal abstract class MarginRecord : BiffRecord
	{
		private double margin;

		protected MarginRecord(double margin)
		{
			this.margin = margin;
		}

		public override int Length { get { return 4 + 8; } }

		protected override void WriteRecord(BinaryWriter writer)
		{
			writer.Write(margin);
		}
	}

	internal class LeftMarginRecord : MarginRecord
	{
		public LeftMarginRecord(double margin) : base(margin) { }

		public override int IdRecord { get { return 0x0026; } }
	}

	internal class RightMarginRecord : MarginRecord
	{
		public RightMarginRecord(double margin) : base(margin) { }

		public override int IdRecord { get { return 0x0027; } }
	}

	internal class TopMarginRecord : MarginRecord
	{
		public TopMarginRecord(double margin) : base(margin) { }

		public override int IdRecord { get { return 0x0028; } }
	}

	internal class BottomMarginRecord : MarginRecord
	{
		public BottomMarginRecord(double margin) : base(margin) { }

		public override int IdRecord { get { return 0x0029; } }
	}

	/// <summary>
	/// One border line of a cell format: style, palette colour index and width.
	/// </summary>
	internal struct BiffBorderLine
	{
		private LineStyle style;
		private int colorIndex;
		private double width;

		public BiffBorderLine(LineStyle style, int colorIndex, double width)
		{
			this.style = style;
			this.colorIndex = colorIndex;
			this.width = width;
		}

		public LineStyle Style { get { return style; } }

		public int ColorIndex { get { return colorIndex; } }

		public double Width { get { return width; } }
	}

	/// <summary>
	/// The four border lines of a cell format; a new one has no lines.
	/// </summary>
	internal class BiffBorder
	{
		private BiffBorderLine leftLine = new BiffBorderLine(LineStyle.None, 0, 0);
		private BiffBorderLine topLine = new BiffBorderLine(LineStyle.None, 0, 0);
		private BiffBorderLine rightLine = new BiffBorderLine(LineStyle.None, 0, 0);
		private BiffBorderLine bottomLine = new BiffBorderLine(LineStyle.None, 0, 0);

		public BiffBorder()
		{
		}

		public BiffBorder(BiffBorderLine leftLine, BiffBorderLine topLine, BiffBorderLine rightLine, BiffBorderLine bottomLine)
		{
			this.leftLine = leftLine;
			this.topLine = topLine;
			this.rightLine = rightLine;
			this.bottomLine = bottomLine;
		}

		public BiffBorderLine LeftLine { get { return leftLine; } }

		public BiffBorderLine TopLine { get { return topLine; } }

		public BiffBorderLine RightLine { get { return rightLine; } }

		public BiffBorderLine BottomLine { get { return bottomLine; } }
	}
}
