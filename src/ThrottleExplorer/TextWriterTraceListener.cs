/*
 * Implements a trace listener that writes to a TextWriter, either passed in directly or built over
 * a stream or a file. Every writer call sits in a try with an empty catch, so tracing failures
 * never reach the caller, and a null writer silently drops output. WriteLine prefixes each line
 * with the clock time and the current managed heap size in megabytes.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace ThrottleExplorer{
    public class TextWriterTraceListener:TraceListener {
        TextWriter writer;

        /// <summary>
        /// Leaves the writer null, so output is dropped until the Writer property is set.
        /// </summary>
        public TextWriterTraceListener():base("TextWriter") { }

        public TextWriterTraceListener(System.IO.Stream stream):base("") {
            writer = new StreamWriter(stream);
        }

        public TextWriterTraceListener(string fileName):base("") {
            // The false argument makes an existing file be overwritten rather than appended to.
            writer= new StreamWriter(fileName,false);
        }

        public TextWriterTraceListener(System.IO.TextWriter writer):base("") {
            this.writer = writer;
        }

        /// <summary>
        /// A null name becomes an empty string before it reaches the base constructor.
        /// </summary>
        public TextWriterTraceListener(Stream stream, string name):base(name==null?string.Empty:name) {
            writer = new StreamWriter(stream);
        }

        public TextWriterTraceListener(String fileName, String name):base(name==null?string.Empty:name) {
            // This StreamWriter overload also overwrites an existing file.
            writer = new StreamWriter(fileName);
        }

        public TextWriterTraceListener(TextWriter writer, String name):base(name==null?string.Empty:name) {
            this.writer = writer;
        }

        public TextWriter Writer {
            get {
                return writer;
            }
            set {
                writer = value;
            }
        }

        /// <summary>
        /// Close does not null the writer. Later writes go to the closed writer, and their
        /// exceptions are swallowed.
        /// </summary>
        public override void Close() {
            if (writer != null)
            {
                try
                {
                    writer.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                Close();
            }
        }

        public override void Flush() {
            if (writer != null) {
                try {
                    writer.Flush();

                } catch (Exception) {
                }
            }
        }

        public override void Write(String message) {
            try {
                if (NeedIndent) WriteIndent();
                if (writer != null) writer.Write(message);
            } catch (Exception) {
            }
        }

        public override void WriteLine(String message) {
            try {
                if (NeedIndent) WriteIndent();
                // Heap bytes are divided by 2^20 as a double. For example, 3145728 bytes prints as
                // 3MB, and 1572864 bytes prints as 1.5MB.
                if (writer != null)  writer.WriteLine(DateTime.Now.ToString("HH:mm:ss")+"  GC.memory: " + (GC.GetTotalMemory(false) / Math.Pow(2, 20)).ToString()+"MB: " +message);
                // Marks the next write as the start of a new line, so the base indent is written
                // before it.
                NeedIndent = true;
            } catch (Exception) {
            }
        }
    }
}
