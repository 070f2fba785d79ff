using System.IO;
using System.IO.Compression;

namespace Talnonex.Utils
{
    /// <summary>
    /// Packs files into a zip archive.
    /// </summary>
    public class SimpleZip
    {
        /// <summary>
        /// Writes a zip holding each file, under its file name, to the stream.
        /// </summary>
        public static void ZipTo(string[] files, Stream stream)
        {
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (string file in files)
                {
                    ZipArchiveEntry entry = archive.CreateEntry(Path.GetFileName(file));
                    using (Stream entryStream = entry.Open())
                    using (FileStream source = File.OpenRead(file))
                    {
                        source.CopyTo(entryStream);
                    }
                }
            }
        }
    }
}
