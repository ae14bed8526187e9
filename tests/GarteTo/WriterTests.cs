using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using GarteTo.Framework.Drawing;
using GarteTo.Writers.Excel;
using Xunit;

namespace Tests.EngineFramework
{
	public class WriterTests
	{
		/// <summary>
		/// Reads the named stream of a compound document (version 3, regular sectors only).
		/// </summary>
		private static byte[] ReadCompoundStream(byte[] file, string name)
		{
			Assert.Equal(0xE011CFD0u, BitConverter.ToUInt32(file, 0));
			int fatSectors = BitConverter.ToInt32(file, 0x2C);
			int dirStart = BitConverter.ToInt32(file, 0x30);
			List<int> fat = new List<int>();
			for(int i = 0; i < fatSectors; i++)
			{
				int sector = BitConverter.ToInt32(file, 0x4C + 4 * i);
				for(int j = 0; j < 128; j++)
					fat.Add(BitConverter.ToInt32(file, 512 + sector * 512 + 4 * j));
			}
			Func<int, long, byte[]> read = (start, size) =>
			{
				MemoryStream result = new MemoryStream();
				for(int s = start; s >= 0 && result.Length < size; s = fat[s])
					result.Write(file, 512 + s * 512, 512);
				byte[] bytes = result.ToArray();
				Array.Resize(ref bytes, (int)Math.Min(size, bytes.Length));
				return bytes;
			};
			byte[] directory = read(dirStart, 512);
			for(int e = 0; e < directory.Length / 128; e++)
			{
				int nameLength = BitConverter.ToUInt16(directory, e * 128 + 64);
				string entryName = nameLength > 2 ? Encoding.Unicode.GetString(directory, e * 128, nameLength - 2) : "";
				if(entryName == name && directory[e * 128 + 66] == 2)
					return read(BitConverter.ToInt32(directory, e * 128 + 116), BitConverter.ToUInt32(directory, e * 128 + 120));
			}
			throw new InvalidOperationException("No stream " + name);
		}

		[Fact]
		public void ExcelWorkbookHoldsSheetCellsAndFontsInItsRecordStream()
		{
			ExcelDocument document = new ExcelDocument();
			ExcelSheet sheet = document.CreateSheet("Totals");
			CellStyle bold = new CellStyle(new FontDescriptor("Arial", 11, FontStyleMode.On, FontStyleMode.Off, FontStyleMode.Off),
				ContentAlignment.MiddleRight, new Border(), 0, Color.LightYellow, Color.DarkBlue, Margins.Empty);
			sheet.WriteCell(1, 1, "Customer", bold);
			sheet.WriteCell(2, 1, "Müller", bold);
			sheet.WriteCell(2, 2, 1234.5, bold);
			sheet.WriteCell(3, 1, 1, 3, "merged", bold);
			sheet.SetColWidth(1, 20);
			MemoryStream stream = new MemoryStream();
			document.Save(stream);

			byte[] workbook = ReadCompoundStream(stream.ToArray(), "Workbook");
			List<int> ids = new List<int>();
			List<byte[]> bodies = new List<byte[]>();
			List<int> offsets = new List<int>();
			for(int pos = 0; pos + 4 <= workbook.Length; )
			{
				int id = BitConverter.ToUInt16(workbook, pos);
				int length = BitConverter.ToUInt16(workbook, pos + 2);
				if(id == 0 && length == 0)
					break;
				byte[] body = new byte[length];
				Array.Copy(workbook, pos + 4, body, 0, length);
				ids.Add(id);
				bodies.Add(body);
				offsets.Add(pos);
				pos += 4 + length;
			}
			// Globals: BOF, fonts (one bold 11 pt Arial), a sheet entry pointing at the sheet's BOF,
			// the shared strings; then the sheet with its cells.
			Assert.Equal(0x0809, ids[0]);
			Assert.Equal(0x0005, BitConverter.ToUInt16(bodies[0], 2));
			byte[] font = bodies[FindFont(ids, bodies)];
			Assert.Equal(11 * 20, BitConverter.ToUInt16(font, 0));
			Assert.Equal(700, BitConverter.ToUInt16(font, 6));
			byte[] boundSheet = bodies[ids.IndexOf(0x0085)];
			int sheetOffset = BitConverter.ToInt32(boundSheet, 0);
			Assert.Equal("Totals", Encoding.Unicode.GetString(boundSheet, 8, 12));
			int sheetBof = offsets.IndexOf(sheetOffset);
			Assert.Equal(0x0809, ids[sheetBof]);
			Assert.Equal(0x0010, BitConverter.ToUInt16(bodies[sheetBof], 2));
			byte[] sst = bodies[ids.IndexOf(0x00FC)];
			Assert.Equal(3, BitConverter.ToInt32(sst, 4));
			string strings = Encoding.Unicode.GetString(sst, 8, sst.Length - 8);
			Assert.Contains("Müller", strings);
			List<string> cells = new List<string>();
			for(int i = sheetBof; i < ids.Count; i++)
			{
				if(ids[i] == 0x00FD)
					cells.Add("L" + BitConverter.ToUInt16(bodies[i], 0) + "," + BitConverter.ToUInt16(bodies[i], 2) + "=" + BitConverter.ToInt32(bodies[i], 6));
				if(ids[i] == 0x0203)
					cells.Add("N" + BitConverter.ToUInt16(bodies[i], 0) + "," + BitConverter.ToUInt16(bodies[i], 2) + "=" + BitConverter.ToDouble(bodies[i], 6));
			}
			Assert.Equal(new[] { "L0,0=0", "L1,0=1", "N1,1=1234.5", "L2,0=2" }, cells);
			byte[] merge = bodies[ids.IndexOf(0x00E5)];
			Assert.Equal(new byte[] { 1, 0, 2, 0, 2, 0, 0, 0, 2, 0 }, merge);
			Assert.Equal(0x000A, ids[ids.Count - 1]);
		}

		[Fact]
		public void FlashExportWritesHeaderFrameAndOneShapePerFigure()
		{
			Vector size = new Vector(Unit.Convert(4, Unit.Inch, Unit.InternalUnit), Unit.Convert(3, Unit.Inch, Unit.InternalUnit));
			MemoryStream stream = new MemoryStream();
			new global::GarteTo.Framework.Export.FlashExport().Save(stream, delegate(GraphicStream g)
			{
				g.FillRectangle(new SolidFill(Color.Red), new VectorRectangle(Vector.Empty, size / 2));
				g.DrawLine(new SimpleStroke(LineStyle.Solid, Color.Blue, 2), Vector.Empty, size);
			}, size);
			byte[] swf = stream.ToArray();
			Assert.Equal("FWS", Encoding.ASCII.GetString(swf, 0, 3));
			Assert.Equal(6, swf[3]);
			Assert.Equal(swf.Length, BitConverter.ToInt32(swf, 4));
			// Frame size in twips: 5-bit field width, then Xmin, Xmax, Ymin, Ymax.
			int bits = swf[8] >> 3;
			Func<int, long> field = index =>
			{
				long value = 0;
				for(int b = 0; b < bits; b++)
				{
					int bit = 5 + index * bits + b;
					value = (value << 1) | ((swf[8 + bit / 8] >> (7 - bit % 8)) & 1);
				}
				return value;
			};
			Assert.Equal(4 * 1440, field(1));
			Assert.Equal(3 * 1440, field(3));
			int pos = 8 + (5 + 4 * bits + 7) / 8 + 4;
			List<int> tags = new List<int>();
			while(pos < swf.Length)
			{
				int code = BitConverter.ToUInt16(swf, pos);
				int length = code & 0x3F;
				pos += 2;
				if(length == 0x3F)
				{
					length = BitConverter.ToInt32(swf, pos);
					pos += 4;
				}
				tags.Add(code >> 6);
				pos += length;
			}
			Assert.Equal(swf.Length, pos);
			// Background colour, then a shape and its placement per figure, the frame and the end.
			Assert.Equal(new[] { 9, 32, 26, 32, 26, 1, 0 }, tags);
		}

		private static int FindFont(List<int> ids, List<byte[]> bodies)
		{
			for(int i = 0; i < ids.Count; i++)
				if(ids[i] == 0x0031 && BitConverter.ToUInt16(bodies[i], 6) == 700)
					return i;
			return -1;
		}
	}
}
