using System.IO;

namespace CalviTor.Patch.Core.IO
{
    /// <summary>
    /// Makes a new file from an old one and a delta. The delta's header comes first; its records
    /// either copy a range of the old file or carry new bytes. A delta whose header does not check
    /// out is refused before the new file is created.
    /// </summary>
    public static class DeltaPatcher
    {
        public static void Apply(string oldFile, string deltaFile, string newFile)
        {
            using (FileStream source = File.OpenRead(oldFile))
            using (FileStream delta = File.OpenRead(deltaFile))
            {
                ChunkedPackageReader reader = new ChunkedPackageReader(delta, null);
                // Reading the definition parses the header.
                PackageDefinition definition = reader.Definition;
                byte[] buffer = new byte[81920];
                using (FileStream target = File.Create(newFile))
                {
                    reader.ReadEntries5(data => target.Write(data, 0, data.Length), (offset, length) =>
                    {
                        source.Seek(offset, SeekOrigin.Begin);
                        while (length > 0)
                        {
                            int read = source.Read(buffer, 0, (int)System.Math.Min(length, buffer.Length));
                            if (read == 0)
                            {
                                throw new EndOfStreamException();
                            }

                            target.Write(buffer, 0, read);
                            length -= read;
                        }
                    });
                }
            }
        }

        public static void Decode(string source, string diff, string target)
        {
            Apply(source, diff, target);
        }

        public static void VWVWWWVVWVWWWVVWWVWVVWVVVVVVVVVWWVVWVWVWVWVVVVW(string oldFile, string deltaFile, string newFile)
        {
            Apply(oldFile, deltaFile, newFile);
        }
    }
}
