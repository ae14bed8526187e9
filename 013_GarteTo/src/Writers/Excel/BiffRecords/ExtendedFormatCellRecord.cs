/*
 * Packs a cell's alignment, indent, rotation, border styles and border colors into bit fields when
 * the record is built. WriteRecord then writes these fields after the font and format indices from
 * ExtendedFormatRecord. The packed words also drive Equals and GetHashCode, so ExcelDocument can
 * reuse one record for cells whose styles match.
 */
using System;
using System.IO;
using System.Drawing;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Excel.BiffRecords 
{
	internal class ExtendedFormatCellRecord : ExtendedFormatRecord 
	{
		
		protected ushort offset6 = 0;
		protected ushort offset8 = 0;
		protected ushort offset10 = 0;
		protected ushort offset12 = 0;
		protected uint   offset14 = 0;
		protected ushort color  = 0;

		/// <summary>
		/// Divides by 30 and truncates, so a margin of 75 gives 2; the constructor later caps the
		/// result at 15.
		/// </summary>
		private ushort CalculateIndent(double indent) 
		{
			return (ushort)(indent / 30.0);
		}

		/// <summary>
		/// Maps a border line to its 4-bit style code, and any style the switch does not match
		/// gives 0. Solid lines choose the code by width: width 2.0 gives 0x2 and width 4.0 gives
		/// 0x5.
		/// </summary>
		private ushort LineStyleToBit(BiffBorderLine border) 
		{
			ushort bit = 0;
			switch (border.Style) 
			{
				case LineStyle.Dash :
					bit = 0x3;
					break;
				case LineStyle.DashDot :
					bit = 0x9;
					break;
				case LineStyle.DashDotDot :
					bit = 0xB;
					break;
				case LineStyle.Dot :
					bit = 0x4;
					break;
				case LineStyle.None :
					bit = 0x0;
					break;
				case LineStyle.Solid :
					if (border.Width <= 1.0) 
					{
						bit = 0x1;
					}
					else if (border.Width <= 3.0) 
					{
						bit = 0x2;
					}
					else 
					{
						bit = 0x5;
					}
					break;
			}
			return bit;
		}

		public ExtendedFormatCellRecord(int fontIndex, int formatIndex, int textColorIndex, int backgroundColorIndex, 
						                BiffBorder border, ContentAlignment alligment, int angle, Margins margins) :
							            base(fontIndex, formatIndex) 
		{
			color = (ushort)backgroundColorIndex;
			
			//offset 6(0x06)
			offset6 = 8; // Cell protection , Parent is style, text wrap - No, attach ???, locked - Yes 
			// Horizontal alignment fills the low bits of offset6: center 2, left 1, right 3. Left
			// and right also put an indent, taken from the matching margin, into offset8. Other
			// ContentAlignment values leave both fields unchanged.
			switch (alligment) 
			{
				case ContentAlignment.TopCenter :
				case ContentAlignment.MiddleCenter :
				case ContentAlignment.BottomCenter :
					offset6 |= 0x2; //set 2-st bit
					break;
				case ContentAlignment.TopLeft :
				case ContentAlignment.MiddleLeft :
				case ContentAlignment.BottomLeft :
					offset8 |= CalculateIndent(margins.Left);
					offset6 |= 0x1; //set 1-st bit
					break;
				case ContentAlignment.TopRight :
				case ContentAlignment.MiddleRight :
				case ContentAlignment.BottomRight :
					offset8 |= CalculateIndent(margins.Right);
					offset6 |= 0x3; //set 1-st and 2-nd bit
					break;
			}
			// Vertical alignment adds 0x20 for bottom and 0x10 for middle; top alignments add
			// nothing.
			switch (alligment) 
			{
				case ContentAlignment.BottomLeft :
				case ContentAlignment.BottomCenter :
				case ContentAlignment.BottomRight :
					offset6 |= 0x20;//set 6-st bit (bottom alligment);
					break;
				case ContentAlignment.MiddleLeft :
				case ContentAlignment.MiddleCenter :
				case ContentAlignment.MiddleRight :
					offset6 |= 0x10;//set 5-st bit (middle alligment);
					break;
			}
			ushort rotateBit = 0;
			// Snaps the angle to the nearest quarter turn: 100 becomes 90 through
			// Math.Round(1.11), and 280 becomes 270. Only 90 and 270 set a rotation code; 0 and
			// 180 leave it at zero.
			angle %= 360;
			angle = (int)System.Math.Round((double)angle / 90.0, 0) * 90;
			
			if (angle == 90) 
			{
				rotateBit = 0xB4;//180'
			}
			else if (angle == 270) 
			{
				rotateBit = 0x5A;//90'
			}

			// The rotation code goes into the high byte of offset6, so 0xB4 becomes 0xB400.
			rotateBit <<= 8;
			offset6  |= rotateBit;
			// The indent has only the low four bits, so it is clamped to 15 before 0x10 is OR'd in
			// above it.
			if (offset8 > 0xf) 
			{
				offset8 = 0xf;
			}
			offset8 |= 16;

			// offset 10(0x0A)	
			offset10 = 0;
			// Each side gets a 4-bit style nibble: left in bits 0-3, right in bits 4-7, top in
			// bits 8-11 and bottom in bits 12-15.
			offset10 |= (ushort)(LineStyleToBit(border.BottomLine) * 0x1000);
			offset10 |= (ushort)(LineStyleToBit(border.TopLine)    * 0x100);
			offset10 |= (ushort)(LineStyleToBit(border.RightLine)  * 0x10);
			offset10 |= LineStyleToBit(border.LeftLine);
		
			//offset 12(0x0C)
			offset12 = 0;
			// Each word holds two 7-bit palette indices, the second shifted left by 7. A right
			// color of 10 and a left color of 8 give 10*128 + 8 = 1288. offset14 packs bottom and
			// top the same way.
			offset12 |= (ushort)((border.RightLine.ColorIndex & 0x7F) * 128);
			offset12 |= (ushort)(border.LeftLine.ColorIndex & 0x7F);
			
			//offset 14(0x0E)
			offset14 = 0;
			offset14 |= (ushort)((border.BottomLine.ColorIndex & 0x7F) * 128);
			offset14 |= (ushort)(border.TopLine.ColorIndex & 0x7F);			
		}
	
		/// <summary>
		/// Writes 16 bytes after the 4 written by the base, which matches the fixed Length of 0x14
		/// that ExtendedFormatRecord declares; adding or removing a write changes that size.
		/// </summary>
		protected override void WriteRecord(BinaryWriter writer) 
		{
			base.WriteRecord (writer);
			writer.Write ((UInt16)0);
			writer.Write ((Int16)offset6); // set allignment
			writer.Write ((UInt16)offset8);
			writer.Write ((Int16)offset10);
			writer.Write ((Int16)offset12);
			// Shift binds more tightly than |, so 0x04000000 is OR'd into offset14.
			writer.Write (((int)offset14) | 0x4 << 24); //set flag 0x4;
			writer.Write (color);
		}

		#region override Equaals & GetHashCode
		/// <summary>
		/// Compares the base fields and the packed alignment, border and color words; this
		/// comparison is how hashFormats in ExcelDocument finds an existing record.
		/// </summary>
		public override bool Equals(object obj) 
		{
			bool ret = false;
			if (obj is ExtendedFormatCellRecord) 
			{
				ExtendedFormatCellRecord cmp = obj as ExtendedFormatCellRecord;
				ret = base.Equals(obj) && cmp.offset6 == this.offset6 && 
								 cmp.offset10 == this.offset10 && 
						         cmp.offset12 == this.offset12 &&
						         cmp.offset14 == this.offset14 && 
						         cmp.color    == this.color;
			}
			return ret;
		}

		public override int GetHashCode() 
		{
			// Combines fontIndex, offset6, offset12 and color by shifting and OR'ing them into a
			// single int.
			return (int)(this.fontIndex << 22 | offset6 << 10 | offset12 << 12 | color);
		}

		#endregion


	}
}
