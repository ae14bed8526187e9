/*
 * Collects fonts, number formats, cell formats and strings in deduplicated lists shared by every
 * sheet, then serializes them into a "Workbook" stream inside an OLE container. Each Get...Index
 * method builds a record and looks it up in a Hashtable keyed by that record's Equals. It returns
 * the existing list position or appends the record. The constructor seeds default fonts and
 * formats, so user entries come after them. Save calls MergeLists, which puts global records
 * before sheet records and fills each sheet's offset into its bound sheet record.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Runtime.InteropServices;
using GarteTo.Writers.Excel.BiffRecords;
using GarteTo.Framework;
using GarteTo.Framework.Drawing;
using System.IO;

namespace GarteTo.Writers.Excel
{
	[ComVisible(true)]
	public class ExcelDocument 
	{
		/// <summary>
		/// Only GetStringFormaIndex reads this; when it is false, every text format maps to index
		/// 0.
		/// </summary>
		private bool keepAppearance = true;

		/// <summary>
		/// Sets value indicated if the document with its styles should maintain maximum fidelity to the 
		/// original PWrite document. 
		/// </summary>
		public bool KeepAppearance 
		{
			get 
			{
				return keepAppearance;
			}
			set 
			{
				keepAppearance = value;
			}
		}
		
		/// <summary>
		/// Sheets in creation order; MergeLists relies on this order to match worksheet BOF records
		/// to their sheets.
		/// </summary>
		private ArrayList sheets = new ArrayList();
		private ArrayList fonts  = new ArrayList();
		/// <summary>
		/// Maps a FontRecord to its position in fonts.
		/// </summary>
		private Hashtable hashFonts = new Hashtable();

		private ArrayList formats = new ArrayList();
		/// <summary>
		/// Custom number formats; hashStringFormats maps each one to the index it was given,
		/// starting at 256.
		/// </summary>
		private ArrayList stringFormats = new ArrayList();
		private Hashtable hashStringFormats = new Hashtable();
		/// <summary>
		/// Maps a cell format record to its position in formats. It starts empty, and
		/// GetFormatIndex uses that to add padding records once.
		/// </summary>
		private Hashtable hashFormats = new Hashtable();

		 /// <summary>
		 /// Unique cell strings; hashStrings maps each text to its position in this collection.
		 /// </summary>
		 StringCollection strings = new StringCollection();
		 Hashtable        hashStrings = new Hashtable();

		PaletteRecord palette = new PaletteRecord();
		
		private int GetColorIndex(Color color) 
		{
			return palette.IndexOfColor(color);
		}
		
		/// <summary>
		/// Returns the font's list position with one adjustment: positions above 3 are shifted up
		/// by one, so index 4 is never returned. Position 1 gives 1, and a new font appended at
		/// position 5 gives 6.
		/// </summary>
		private int GetFontIndex(FontDescriptor font, Color color) 
		{	
			int ret = -1;
			FontRecord record = new FontRecord(font, GetColorIndex(color));
			object objInd = hashFonts[record];
			if (objInd == null) 
			{
				ret = fonts.Add (record);
				hashFonts.Add (record, ret);
			} 
			else 
			{
				ret = (int)objInd;
			}
			if (ret > 3) 
			{
				ret++;
			}
			return ret;			
		}
		
		private int GetStringFormaIndex(string textFormat) 
		{
			if (!keepAppearance) 
			{
				return 0;
			}	
			// A null or blank format maps to the fixed index 0x31 and creates no record.
			if (textFormat == null || textFormat.Trim().Length == 0) 
			{
				return 0x31;
			}
			// The index is chosen before the lookup. If an equal format already exists, its stored
			// index is returned and this one is discarded. The first distinct format gets 256 and
			// the second gets 257.
			int index = stringFormats.Count + 256;
			FormatRecord record = new FormatRecord(index, textFormat);
			if (!hashStringFormats.ContainsKey (record)) 
			{
				hashStringFormats.Add (record, index);
				stringFormats.Add (record);
			}
			return (int)hashStringFormats[record];
		}
		
		internal int GetFormatIndex (CellStyle style) 
		{
			// Runs only on the first call, before any record is hashed. InitDefaultRecord has
			// already added 16 records, so 31 padding records are appended and the first real cell
			// format lands at position 47.
			if (hashFormats.Count == 0) 
			{
				for (int i = 1; i < 32; i++) 
				{
					formats.Add (new ExtendedFormatCellRecord(1,1,1,1, new BiffBorder(), ContentAlignment.MiddleCenter, 0, new Margins()));
				}
			}
			// Border colors become palette indices here, so records compare by index rather than
			// by Color.
			BiffBorderLine   left     = new BiffBorderLine (style.Border.LeftLine.Style, GetColorIndex (style.Border.LeftLine.Color), style.Border.LeftLine.Width);
			BiffBorderLine   right    = new BiffBorderLine (style.Border.RightLine.Style, GetColorIndex (style.Border.RightLine.Color), style.Border.RightLine.Width);
			BiffBorderLine   top      = new BiffBorderLine (style.Border.TopLine.Style, GetColorIndex (style.Border.TopLine.Color), style.Border.TopLine.Width);
			BiffBorderLine   bottom   = new BiffBorderLine (style.Border.BottomLine.Style, GetColorIndex (style.Border.BottomLine.Color), style.Border.BottomLine.Width);
			
			BiffBorder       border = new BiffBorder(left, top, right, bottom);
			int stringFormatIndex = GetStringFormaIndex (style.TextFormat);
			ExtendedFormatCellRecord record = new ExtendedFormatCellRecord (GetFontIndex (style.Font, style.TextColor), 
						                                                    stringFormatIndex,
						                                                    GetColorIndex (style.TextColor), 
						                                                    GetColorIndex (style.FillColor),
						                                                    border,
						                                                    style.TextAlign,
						                                                    style.Angle,
						                                                    style.Margins);
			int ret = -1;
			object objInd = hashFormats [record];
			if (objInd == null) 
			{
				// ArrayList.Add returns the new position, which becomes the cell's format index.
				ret = formats.Add (record);
				hashFormats.Add (record, ret);
			} 
			else 
			{
				ret = (int)objInd;
			}
			return ret;
		}
		
		/// <summary>
		/// Returns the position of the text in strings and adds the text on first use; the initial
		/// value of ret is always overwritten.
		/// </summary>
		internal int GetStringIndex (string text) 
		{
			int ret = 1;
			// Longer texts are cut to their first 4000 characters. A 4500-character text loses its
			// last 500 and shares an entry with any text that has the same first 4000.
			if (text.Length > 4000) 
			{
				// cut needed part of string
				text = text.Remove (0xFA0, text.Length - 0xFA0);
			}
			object objInd = this.hashStrings [text];
			if (objInd == null) 
			{
				ret = this.strings.Add (text);
				this.hashStrings.Add (text, ret);
			} 
			else 
			{
				ret = (int)objInd;
			}
			return ret;
		}
		
		/// <summary>
		/// Seeds 5 black fonts, 15 style formats and one default cell format, then registers a
		/// TopLeft Arial 10 cell style. These counts fix the positions that later indices depend
		/// on.
		/// </summary>
		private void InitDefaultRecord ()
		{

			FontRecord record = null;

			record = new FontRecord (new FontDescriptor ("Arial", 8), GetColorIndex(Color.Black));
			hashFonts.Add (record, fonts.Add (record));

			record = new FontRecord (new FontDescriptor ("Arial", 10), GetColorIndex(Color.Black));
			hashFonts.Add (record, fonts.Add (record));

			record = new FontRecord (new FontDescriptor ("Arial", 12), GetColorIndex(Color.Black));
			hashFonts.Add (record, fonts.Add (record));
			
			record = new FontRecord (new FontDescriptor ("MS Sans Serif", 10), GetColorIndex(Color.Black));
			hashFonts.Add (record, fonts.Add (record));

			record = new FontRecord (new FontDescriptor ("MS Sans Serif", 12), GetColorIndex(Color.Black));
			hashFonts.Add (record, fonts.Add (record));

			formats.Add (new ExtendedFormatStyleRecord (0, 0));
			formats.Add (new ExtendedFormatStyleRecord (1, 0));
			formats.Add (new ExtendedFormatStyleRecord (1, 0));
			formats.Add (new ExtendedFormatStyleRecord (2, 0));
			formats.Add (new ExtendedFormatStyleRecord (2, 0));
			
			for (int i = 0; i < 10; i++) 
			{			
				formats.Add (new ExtendedFormatStyleRecord (0, 0));
			}			
			
			formats.Add (new ExtendedFormatDefaultCellRecord (1, 0));
			
			// This is the first GetFormatIndex call, so it also adds the padding; the style is
			// stored at position 47.
			GetFormatIndex(new CellStyle (new FontDescriptor("Arial", 10), ContentAlignment.TopLeft, new Border(), 0, Color.White, Color.Black, Margins.Empty));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GarteTo.Writers.Excel.ExcelDocument"/> class.
		/// </summary>
		public ExcelDocument() 
		{
			InitDefaultRecord ();
		}
		
		/// <summary>
		/// Creates a new sheet with given name.
		/// </summary>
		/// <param name="name">The name of sheet.</param>
		/// <returns>Returns the instance of <see cref="GarteTo.Writers.Excel.ExcelSheet"/> class corresponding to the created sheet.</returns>
		public ExcelSheet CreateSheet (string name) 
		{
			ExcelSheet sheet = new ExcelSheet (this, name);
			this.sheets.Add (sheet);
			return sheet;
		}
	
		/// <summary>
		/// Builds the whole record sequence. Global records come first: workbook BOF, window,
		/// palette, fonts, number formats, cell formats, one bound sheet record per sheet, the
		/// string tables and EOF. Then each sheet adds a BOF, its margins, its records and an EOF.
		/// </summary>
		private ArrayList MergeLists () 
		{
			ArrayList records = new ArrayList();
			records.Add (new BofRecord(TypeBOF.WorkbookGlobals));
			records.Add (new WindowBookRecord ());
			records.Add (palette);
			records.AddRange (fonts);		
			records.AddRange (stringFormats);
			records.AddRange (formats);		
			
			//Add to list 8 byte's record for each sheet
			foreach (ExcelSheet sheet in sheets)
			{
				// A new bound sheet record is made on every call, and the loop below fills in its
				// Position.
				sheet.boundSheetRecord = new BoundSheetRecord (sheet.Name);
				records.Add (sheet.boundSheetRecord);
			}
			//Add to list StringTablesRecord and ExpansionStringTableRecord
			//record's
			records.AddRange (StringTableRecord.GetStringTables(strings));
			records.Add (new EofRecord());

			//Add to list each sheet
			foreach (ExcelSheet sheet in sheets) 
			{
				sheet.bof = new BofRecord(TypeBOF.Worksheet);
				records.Add (sheet.bof);
				sheet.AddMarginsToArray(records);
				sheet.AddRecordsToArray(records);
				records.Add (new EofRecord());
			}
			
			// Sums each record's Length in list order. When the loop reaches a worksheet BOF, the
			// running total is that BOF's byte offset and is stored in the matching sheet's bound
			// sheet record. This depends on each Length matching what the record writes.
			int pos = 0;
			int indSheet = 0;
			foreach (BiffRecord record in records) 
			{
				if (record is BofRecord && ((BofRecord)record).Type == TypeBOF.Worksheet) 
				{
					ExcelSheet sheet = sheets[indSheet] as ExcelSheet;
					// Sheets are matched by order, and the reference check makes sure the BOF is
					// that sheet's own.
					if (record == sheet.bof) 
					{
						sheet.boundSheetRecord.Position = pos;
					}					
					indSheet++;
				}
				pos += record.Length;
			}
			return records;
		}
		
		/// <summary>
		/// Saves the document to the specified <see paramref="stream"/>.
		/// </summary>
		/// <param name="stream">The stream to which the document is to be saved.</param>
		public void Save(Stream stream) 
		{
			// The OLE container is written to a seekable stream, so for a non-seekable target the
			// whole document is first built in a MemoryStream.
			Stream tmp = null;
			
			if (!stream.CanSeek) 
			{
				tmp = new MemoryStream();
			} 
			else 
			{
				tmp = stream;
			}
			
			OleDocument doc = new OleDocument(tmp);
			OleStream oleStream = doc.CreateStream("Workbook");
			
			BiffWriter writer = new BiffWriter(oleStream);
			writer.Write(this.MergeLists());
			
			// The Workbook stream is closed before Flush writes the container.
			oleStream.Close();
			doc.Flush();
			
			if (!stream.CanSeek) 
			{
				// Copies the buffered document to the target with one read and one write.
				byte []buf = new byte[tmp.Length];
				tmp.Position = 0;
				int count = tmp.Read (buf, 0, (int)tmp.Length);
				stream.Write (buf, 0, count);
				stream.Flush();
			}
		}
	}
}
