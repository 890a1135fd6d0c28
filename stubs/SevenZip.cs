// Stand-in for SevenZipSharp (namespace SevenZip), which NuGet does not serve here and whose native
// 7z.dll is Windows-only. It reads .tgz/.tar/.zip archives and writes .tgz archives through
// SharpCompress, and has only the members this program calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SharpCompress.Common;
using SharpCompress.Readers;
using SharpCompress.Writers;

namespace SevenZip
{
    /// <summary>One entry of an archive, as listed by SevenZipExtractor.ArchiveFileData.</summary>
    public struct ArchiveFileInfo
    {
        public int Index { get; set; }
        public string FileName { get; set; }
        public bool IsDirectory { get; set; }
        public ulong Size { get; set; }
    }

    public class SevenZipExtractor : IDisposable
    {
        private readonly string archivePath;

        public SevenZipExtractor(string archiveFullName)
        {
            archivePath = archiveFullName;
            var entries = new List<ArchiveFileInfo>();
            ForEachEntry((reader, index) => entries.Add(new ArchiveFileInfo
            {
                Index = index,
                FileName = reader.Entry.Key,
                IsDirectory = reader.Entry.IsDirectory,
                Size = (ulong)Math.Max(0, reader.Entry.Size)
            }));
            ArchiveFileData = new ReadOnlyCollection<ArchiveFileInfo>(entries);
        }

        public ReadOnlyCollection<ArchiveFileInfo> ArchiveFileData { get; }

        /// <summary>Writes the entries with these indexes under directory, keeping their paths.</summary>
        public void ExtractFiles(string directory, params int[] indexes)
        {
            var wanted = new HashSet<int>(indexes);
            ForEachEntry((reader, index) =>
            {
                if (!wanted.Contains(index) || reader.Entry.IsDirectory)
                    return;
                string target = Path.Combine(directory, reader.Entry.Key.TrimStart('.', '/'));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (var output = File.Create(target))
                    reader.WriteEntryTo(output);
            });
        }

        private void ForEachEntry(Action<IReader, int> action)
        {
            using (var stream = File.OpenRead(archivePath))
            using (var reader = ReaderFactory.OpenReader(stream))
            {
                int index = 0;
                while (reader.MoveToNextEntry())
                    action(reader, index++);
            }
        }

        public void Dispose()
        {
        }
    }

    public class SevenZipCompressor
    {
        /// <summary>Writes the files under directory, with paths relative to it, into a gzip'd tar.</summary>
        public void CompressDirectory(string directory, string archiveName)
        {
            using (var stream = File.Create(archiveName))
            using (var writer = WriterFactory.OpenWriter(stream, ArchiveType.Tar, new WriterOptions(CompressionType.GZip)))
            {
                foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                    writer.Write(file.Substring(directory.Length).TrimStart('/', '\\').Replace('\\', '/'), file);
            }
        }
    }
}
