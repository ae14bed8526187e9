/*
 * Base class for Excel BIFF records. Each record is written as a 16-bit id, a 16-bit body length
 * and the body supplied by WriteRecord. Length reports the full size including those 4 header
 * bytes; Write does not use it and measures the body itself.
 */
using System;
using System.IO;

namespace GarteTo.Writers.Excel.BiffRecords
{
    internal abstract class BiffRecord
    {
        public abstract int IdRecord
        {
            get;
        }

        public abstract int Length
        {
            get;
        }

        protected abstract void WriteRecord(BinaryWriter writer);

        public void Write(BinaryWriter bw)
        {
            bw.Write((UInt16)this.IdRecord);
            // A zero placeholder is patched after the body is written by seeking back, so the
            // stream must be seekable, and a body must stay under 65536 bytes.
            long beginPosition = bw.BaseStream.Position;
            bw.Write((UInt16)(0));
            long beginName = bw.BaseStream.Position;
            WriteRecord(bw);
            long endName = bw.BaseStream.Position;
            bw.BaseStream.Position = beginPosition;
            bw.Write((UInt16)(endName - beginName));
            bw.BaseStream.Position = endName;
        }

        /// <summary>
        /// One length byte, a flag byte of 1, then two bytes per character; "Ab" takes 6 bytes, as
        /// ByteInString says.
        /// </summary>
        protected static void WriteString(string str, BinaryWriter writer)
        {
            writer.Write((byte)str.Length);
            writer.Write((byte)1);
            foreach (char chr in str.ToCharArray())
            {
                writer.Write((UInt16)chr);
            }
        }

        protected static int ByteInString(string str)
        {
            return  2 + str.Length * 2;
        }

        /// <summary>
        /// Same layout with a 16-bit length, so "Ab" takes 7 bytes, as ByteInExtendedString says.
        /// </summary>
        protected static void WriteExtendedString(string str, BinaryWriter writer)
        {
            writer.Write((UInt16)str.Length);
            writer.Write((byte)1);
            foreach (char chr in str.ToCharArray())
            {
                writer.Write((Int16)chr);
            }
        }

        protected static int ByteInExtendedString(string str)
        {
            return 3 + str.Length * 2;
        }
    }
}
