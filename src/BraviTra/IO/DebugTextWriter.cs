/*
 * A TextWriter that drops its char and string writes and reports UTF-8 as its encoding.
 */
using System.IO;
using System.Text;

namespace BraviTra.IO
{
    public class DebugTextWriter : TextWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public override void Write(char value)
        {
        }

        public override void Write(string value)
        {
        }

        public override void WriteLine(string value)
        {
        }
    }
}
