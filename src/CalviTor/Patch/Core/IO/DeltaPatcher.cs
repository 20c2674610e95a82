using System.IO;

namespace CalviTor.Patch.Core.IO
{
    /// <summary>
    /// Makes a new file from an old one and a delta. The delta's header names the hash algorithm
    /// and holds the old file's hash; its records either copy a range of the old file or carry new
    /// bytes. A delta whose header does not check out, or that is not for this old file, is refused.
    /// </summary>
    public static class DeltaPatcher
    {
        private const string HashAlgorithm = "SHA1";

        public static void Apply(string oldFile, string deltaFile, string newFile)
        {
            using (FileStream source = File.OpenRead(oldFile))
            using (FileStream delta = File.OpenRead(deltaFile))
            using (FileStream target = File.Create(newFile))
            {
                ChunkedPackageReader reader = new ChunkedPackageReader(delta, null);
                if (reader.Definition.Id != HashAlgorithm)
                {
                    throw new BundleException("The hash algorithm '" + reader.Definition.Id + "' is not supported.");
                }

                if (Hashing.GetFileHash(oldFile, new LocalFileSystem()) != System.Convert.ToHexStringLower(reader.Payload))
                {
                    throw new BundleException("The delta is not for " + oldFile + ".");
                }

                byte[] buffer = new byte[81920];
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
