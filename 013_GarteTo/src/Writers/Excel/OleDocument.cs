using System;
using System.Collections;
using System.IO;
using System.Text;

namespace GarteTo.Writers.Excel
{
	/// <summary>
	/// Writes a compound document (OLE structured storage, version 3, 512-byte sectors) holding
	/// streams in its root storage. Each stream is kept in memory until Flush writes the file;
	/// streams shorter than the mini-stream cut-off are padded to it so that every stream lives
	/// in regular sectors.
	/// </summary>
	internal class OleDocument
	{
		private const int SectorSize = 512;
		private const int MiniStreamCutoff = 4096;
		private const uint FreeSect = 0xFFFFFFFF;
		private const uint EndOfChain = 0xFFFFFFFE;
		private const uint FatSect = 0xFFFFFFFD;
		private const uint NoStream = 0xFFFFFFFF;

		private Stream stream;
		private ArrayList streams = new ArrayList();

		public OleDocument(Stream stream)
		{
			this.stream = stream;
		}

		public OleStream CreateStream(string name)
		{
			OleStream oleStream = new OleStream(name);
			streams.Add(oleStream);
			return oleStream;
		}

		private static int Sectors(long length)
		{
			return (int)((length + SectorSize - 1) / SectorSize);
		}

		public void Flush()
		{
			// Sector layout: the streams one after another, then the directory, then the FAT.
			int[] starts = new int[streams.Count];
			byte[][] data = new byte[streams.Count][];
			int sector = 0;
			for(int i = 0; i < streams.Count; i++)
			{
				byte[] bytes = ((OleStream)streams[i]).GetData();
				if(bytes.Length < MiniStreamCutoff)
				{
					byte[] padded = new byte[MiniStreamCutoff];
					Array.Copy(bytes, padded, bytes.Length);
					bytes = padded;
				}
				data[i] = bytes;
				starts[i] = sector;
				sector += Sectors(bytes.Length);
			}
			int dirStart = sector;
			int dirSectors = Sectors((streams.Count + 1) * 128);
			sector += dirSectors;
			int fatSectors = 1;
			while(fatSectors * (SectorSize / 4) < sector + fatSectors)
				fatSectors++;
			if(fatSectors > 109)
				throw new NotSupportedException("Document too large.");
			int fatStart = sector;
			int total = sector + fatSectors;

			uint[] fat = new uint[fatSectors * (SectorSize / 4)];
			for(int i = 0; i < fat.Length; i++)
				fat[i] = FreeSect;
			for(int i = 0; i < streams.Count; i++)
				Chain(fat, starts[i], Sectors(data[i].Length));
			Chain(fat, dirStart, dirSectors);
			for(int i = 0; i < fatSectors; i++)
				fat[fatStart + i] = FatSect;

			BinaryWriter writer = new BinaryWriter(stream);
			stream.Position = 0;
			WriteHeader(writer, fatSectors, dirStart, fatStart);
			for(int i = 0; i < streams.Count; i++)
			{
				writer.Write(data[i]);
				writer.Write(new byte[Sectors(data[i].Length) * SectorSize - data[i].Length]);
			}
			WriteDirectory(writer, starts, data, dirSectors);
			foreach(uint entry in fat)
				writer.Write(entry);
			writer.Flush();
			stream.SetLength(stream.Position);
			stream.Flush();
		}

		private static void Chain(uint[] fat, int start, int count)
		{
			for(int i = 0; i < count; i++)
				fat[start + i] = i == count - 1 ? EndOfChain : (uint)(start + i + 1);
		}

		private void WriteHeader(BinaryWriter writer, int fatSectors, int dirStart, int fatStart)
		{
			writer.Write(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
			writer.Write(new byte[16]);             // class id
			writer.Write((UInt16)0x003E);           // minor version
			writer.Write((UInt16)0x0003);           // major version 3
			writer.Write((UInt16)0xFFFE);           // little endian
			writer.Write((UInt16)9);                // sector size 2^9
			writer.Write((UInt16)6);                // mini sector size 2^6
			writer.Write(new byte[6]);
			writer.Write((UInt32)0);                // directory sectors (0 in version 3)
			writer.Write((UInt32)fatSectors);
			writer.Write((UInt32)dirStart);
			writer.Write((UInt32)0);                // transaction signature
			writer.Write((UInt32)MiniStreamCutoff);
			writer.Write(EndOfChain);               // no mini FAT
			writer.Write((UInt32)0);
			writer.Write(EndOfChain);               // no DIFAT sectors
			writer.Write((UInt32)0);
			for(int i = 0; i < 109; i++)
				writer.Write(i < fatSectors ? (uint)(fatStart + i) : FreeSect);
		}

		private void WriteDirectory(BinaryWriter writer, int[] starts, byte[][] data, int dirSectors)
		{
			// The root storage has the first stream as its child; the streams follow each other
			// as right siblings.
			WriteEntry(writer, "Root Entry", 5, NoStream, streams.Count > 0 ? 1u : NoStream, EndOfChain, 0);
			for(int i = 0; i < streams.Count; i++)
			{
				uint right = i + 1 < streams.Count ? (uint)(i + 2) : NoStream;
				WriteEntry(writer, ((OleStream)streams[i]).Name, 2, right, NoStream, (uint)starts[i], data[i].Length);
			}
			int written = (streams.Count + 1) * 128;
			for(; written < dirSectors * SectorSize; written += 128)
				WriteEntry(writer, "", 0, NoStream, NoStream, 0, 0);
		}

		private static void WriteEntry(BinaryWriter writer, string name, byte type, uint right, uint child, uint start, long size)
		{
			byte[] nameBytes = new byte[64];
			byte[] encoded = Encoding.Unicode.GetBytes(name);
			Array.Copy(encoded, nameBytes, Math.Min(encoded.Length, 62));
			writer.Write(nameBytes);
			writer.Write((UInt16)(name.Length == 0 ? 0 : Math.Min(encoded.Length, 62) + 2));
			writer.Write(type);
			writer.Write((byte)1);                  // black
			writer.Write(NoStream);                 // left sibling
			writer.Write(right);
			writer.Write(child);
			writer.Write(new byte[16]);             // class id
			writer.Write((UInt32)0);                // state
			writer.Write((UInt64)0);                // created
			writer.Write((UInt64)0);                // modified
			writer.Write(start);
			writer.Write((UInt32)size);
			writer.Write((UInt32)0);
		}
	}

	/// <summary>
	/// A stream of a compound document, written in memory until the document is flushed.
	/// </summary>
	internal class OleStream : MemoryStream
	{
		private string name;

		public OleStream(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		private byte[] data;

		/// <summary>
		/// Closing keeps the bytes for the document.
		/// </summary>
		public override void Close()
		{
			if(data == null)
				data = ToArray();
			base.Close();
		}

		internal byte[] GetData()
		{
			return data ?? ToArray();
		}
	}
}
