/*
 * A text writer that sends DataSet XML into a UTF-16 file. It writes its own XML declaration first
 * and adjusts the character that follows a buffer ending in "&#x".
 */
namespace TALLANIX.ExternalReport.Data
{
    using System.IO;
    using System.Text;

    internal class CorTextWriter : TextWriter
    {
        private bool checkNext;
        private TextWriter writeFile;

        public CorTextWriter(string fileName)
        {
            this.writeFile = new StreamWriter(fileName, false, Encoding.Unicode);
            this.writeFile.WriteLine("<?xml version='1.0' encoding='utf-16'?>");
        }

        public override void Close()
        {
            base.Close();
            this.writeFile.Close();
        }

        /// <summary>
        /// When the previous buffer ended with "&amp;#x", the first character of this buffer
        /// becomes 'A' unless it is already 'A' or 'D'. Only a buffer's last three characters can
        /// set the flag.
        /// </summary>
        public override void Write(char[] buffer)
        {
            if (this.checkNext)
            {
                if ((buffer[0] != 'A') && (buffer[0] != 'D'))
                {
                    buffer[0] = 'A';
                }
                this.checkNext = false;
            }
            else
            {
                for (int i = 0; i < (buffer.Length - 2); i++)
                {
                    if (((buffer[i] == '&') && (buffer[i + 1] == '#')) && (buffer[i + 2] == 'x') && (i + 3 == buffer.Length))
                    {
                        this.checkNext = true;
                    }
                }
            }
            this.writeFile.Write(buffer);
        }

        public override void Write(char value)
        {
            this.writeFile.Write(value);
        }

        public override Encoding Encoding
        {
            get
            {
                return Encoding.Unicode;
            }
        }
    }
}
