using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace DalbeBex.Controls
{
    /// <summary>
    /// MultiTextWriter.
    /// A custom text writer for redirecting Console out to mutliple text writers in a 'Tee' like
    /// fashion.
    /// 
    /// Ex: MultiTextWriter mtw = new MultiTextWriter(listWriter, fileWriter, Console.Out);
    ///     Console.SetOut(mtw);
    /// 
    /// Console.Out is still going to be written to in this example, but also to listWriter and
    /// fileWriter.
    /// </summary>
    public class MultiTextWriter : TextWriter
    {
        private readonly IEnumerable<TextWriter> writers;

        public MultiTextWriter(IEnumerable<TextWriter> writers)
        {
            // Copied into a list, so a lazy sequence is enumerated once here and not again on
            // every write.
            this.writers = writers.ToList();
        }

        /// <summary>
        /// The params array is kept as passed, so changing its elements later changes the output
        /// targets.
        /// </summary>
        public MultiTextWriter(params TextWriter[] writers)
        {
            this.writers = writers;
        }


        /// <summary>
        /// Targets receive output in the order given; an exception from one target stops the
        /// remaining ones for that call.
        /// </summary>
        public override void Write(char value)
        {
            foreach (var writer in writers)
                writer.Write(value);
        }

        public override void Write(string value)
        {
            foreach (var writer in writers)
                writer.Write(value);
        }


        public override void Flush()
        {
            foreach (var writer in writers)
                writer.Flush();
        }

        /// <summary>
        /// Closes every target, including Console.Out when it was passed in as one of them.
        /// </summary>
        public override void Close()
        {
            foreach (var writer in writers)
                writer.Close();
        }

        public override Encoding Encoding
        {
            // Reports ASCII although each target encodes with its own encoding.
            get { return Encoding.ASCII; }
        }

    }
}
