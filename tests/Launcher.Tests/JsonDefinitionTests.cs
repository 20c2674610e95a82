using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Launcher.Core;
using Launcher.Core.Versioning;
using Xunit;
using Version = Launcher.Core.Versioning.Version;

public class JsonDefinitionTests
{
    /// <summary>
    /// Whole seconds with no time zone kind set, so the value read back can be compared for exact
    /// equality with the one written.
    /// </summary>
    private static readonly DateTime Written = new DateTime(2024, 5, 1, 12, 0, 0);

    [Fact]
    public void BuildsIndexRoundTripsAndAnswersQueries()
    {
        BuildsIndex written = new BuildsIndex { AvailableBuilds = new List<IVersion> { new Version(1, 0, 0), new Version(1, 1, 0) } };
        BuildsIndex read = new BuildsIndex();
        // Written by one member and read by FromJson, so both must use the same keys and layout
        // for this round trip to hold.
        read.FromJson(JsonNode.Parse(written.ToDebugString27()));

        Assert.Equal(new[] { "1.0.0", "1.1.0" }, read.AvailableBuilds.ConvertAll(build => build.ToString()));
        Assert.True(read.ContainsVersion(new Version(1, 0, 0)));
        Assert.False(read.ContainsVersion(new Version(2, 0, 0)));
        Assert.Equal(new Version(1, 0, 0), read.GetFirst());
        Assert.Equal(new Version(1, 1, 0), read.GetLast());
        // An empty index answers null rather than throwing.
        Assert.Null(new BuildsIndex().GetLast());

        // The checks are grouped by their answer. For a listed build the first group says true and
        // the second false, and for 2.0.0, which is not in the index, both answers flip.
        Func<IVersion, bool>[] contains = { read.CheckVersion3, read.CheckVersion4, read.CheckVersion5, read.CheckVersion6, read.CheckVersion7, read.CheckVersion9, read.CheckVersion10, read.CheckVersion11, read.CheckVersion13, read.CheckVersion14, read.CheckVersion15 };
        Func<IVersion, bool>[] lacks = { read.CheckVersion1, read.CheckVersion2 };
        // Runs on a worker so that a check that never returns fails the test after 30 seconds
        // instead of hanging it.
        Task answers = Task.Run(() =>
        {
            foreach (IVersion build in read.AvailableBuilds)
            {
                Assert.All(contains, check => Assert.True(check(build)));
                Assert.All(lacks, check => Assert.False(check(build)));
            }

            Assert.All(contains, check => Assert.False(check(new Version(2, 0, 0))));
            Assert.All(lacks, check => Assert.True(check(new Version(2, 0, 0))));
            // These four results are discarded. The test only requires that each returns without
            // throwing for a version that is not in the index.
            Assert.All(new Func<IVersion, bool>[] { read.CheckVersion8, read.CheckVersion12, read.CheckVersion16, read.CheckVersion17 }, check => check(new Version(2, 0, 0)));
        });
        Assert.True(answers.Wait(TimeSpan.FromSeconds(30)));
    }

    [Fact]
    public void BuildDefinitionRoundTrips()
    {
        // 5,000,000,000 is above int.MaxValue (2,147,483,647), so Size must survive as a 64-bit
        // number.
        BuildDefinition written = new BuildDefinition { Entries = new[] { new BuildDefinitionEntry { RelativePath = "Game.exe", Attributes = FileAttributes.Archive, LastWriting = Written, Size = 5000000000L, Hash = "ab" } } };
        BuildDefinition read = new BuildDefinition();
        read.FromJson(JsonNode.Parse(written.ToJsonString()));

        BuildDefinitionEntry entry = Assert.Single(read.Entries);
        Assert.Equal(("Game.exe", FileAttributes.Archive, Written, 5000000000L, "ab"), (entry.RelativePath, entry.Attributes, entry.LastWriting, entry.Size, entry.Hash));
    }

    [Fact]
    public void PatchesIndexRoundTrips()
    {
        PatchIndex written = new PatchIndex { Patches = new List<PatchIndexEntry> { new PatchIndexEntry { From = new Version(1, 0, 0), To = new Version(1, 1, 0) } } };
        PatchIndex read = new PatchIndex();
        read.Deserialize(JsonNode.Parse(written.ToJson()));

        PatchIndexEntry entry = Assert.Single(read.Patches);
        Assert.Equal(new Version(1, 0, 0), entry.From);
        // The To value written comes back through Id.
        Assert.Equal(new Version(1, 1, 0), entry.Id);
    }

    [Fact]
    public void PatchDefinitionRoundTripsThroughBothReaders()
    {
        PatchDefinitionEntry first = new PatchDefinitionEntry { Operation = PatchOperation.Deleted, RelativePath = "old.txt", Attributes = FileAttributes.Normal, LastWriting = Written, Size = 4 };
        PatchDefinitionEntry second = new PatchDefinitionEntry { Operation = PatchOperation.Updated, RelativePath = "Data/level1.bin", Attributes = FileAttributes.ReadOnly, LastWriting = Written, Size = 3000000000L };
        // TotalSize is the sum of the two entry sizes: 4 + 3,000,000,000 = 3,000,000,004.
        PatchDefinition written = new PatchDefinition { From = new Version(1, 0, 0), To = new Version(1, 1, 0), Hash = "abc", TotalSize = 3000000004L, Entries = new List<PatchDefinitionEntry> { first, second } };
        PatchDefinition plain = new PatchDefinition();
        ((IJsonSerializable)plain).FromJson(JsonNode.Parse(written.ToJson()));
        PatchDefinition direct = new PatchDefinition();
        direct.FromJson(JsonNode.Parse(written.ToJson()));

        foreach (PatchDefinition patch in new[] { plain, direct })
        {
            Assert.Equal(("1.0.0", "1.1.0", "abc", 3000000004L), (patch.From.ToString(), patch.To.ToString(), patch.Hash, patch.TotalSize));
            Assert.Equal(2, patch.Entries.Count);
            Assert.Equal((PatchOperation.Deleted, "old.txt"), (patch.Entries[0].Operation, patch.Entries[0].RelativePath));
            Assert.Equal((PatchOperation.Updated, FileAttributes.ReadOnly, Written, 3000000000L), (patch.Entries[1].Operation, patch.Entries[1].Attributes, patch.Entries[1].LastWriting, patch.Entries[1].Size));
        }
    }

    [Fact]
    public void UpdaterDefinitionRoundTrips()
    {
        // The second entry leaves Attributes and LastWriting at their defaults, so the reader must
        // accept an entry without them.
        UpdaterDefinition written = new UpdaterDefinition
        {
            Version = "1.4.0",
            AllowDowngrade = true,
            Entries = new[]
            {
                new UpdaterDefinitionEntry { RelativePath = "Launcher.sh", Attributes = FileAttributes.Archive, LastWriting = Written, Size = 3000000000L, Hash = "h1" },
                new UpdaterDefinitionEntry { RelativePath = "Data/a.txt", Size = 3, Hash = "h2" }
            }
        };
        UpdaterDefinition read = new UpdaterDefinition();
        read.FromJSON(JsonNode.Parse(written.ToTemporaryList()));

        Assert.Equal(("1.4.0", true, 2), (read.Version, read.AllowDowngrade, read.Entries.Length));
        Assert.Equal(("Launcher.sh", Written, 3000000000L, "h1"), (read.Entries[0].RelativePath, read.Entries[0].LastWriting, read.Entries[0].Size, read.Entries[0].Hash));
        Assert.Equal("Data/a.txt", read.Entries[1].RelativePath);
    }

    /// <summary>
    /// Returns the largest element count of any array anywhere in the tree, or 0 when there is
    /// none.
    /// </summary>
    private static int LongestArray(JsonNode node)
    {
        int longest = node.IsArray ? node.Count : 0;
        foreach (JsonNode child in node.Children)
        {
            longest = Math.Max(longest, LongestArray(child));
        }

        return longest;
    }

    [Fact]
    public void EveryEntriesLayoutKeepsTheFirstEntry()
    {
        PatchDefinitionEntry entry = new PatchDefinitionEntry { RelativePath = "a.txt", LastWriting = Written };
        // The same entry is used twice, so a layout passes only if it keeps both copies rather
        // than merging duplicates.
        PatchDefinition patch = new PatchDefinition { From = new Version(1, 0, 0), To = new Version(1, 1, 0), Hash = "abc", Entries = new List<PatchDefinitionEntry> { entry, entry } };
        UpdaterDefinitionEntry file = new UpdaterDefinitionEntry { RelativePath = "a.txt", Hash = "h" };
        UpdaterDefinition updater = new UpdaterDefinition { Version = "1.0", Entries = new[] { file, file } };
        foreach (JsonNode written in new[] { patch.ToJsonNodeA(), patch.ToJsonNodeC(), patch.ToJsonNodeAlternative1(), patch.SerializeProgress(), patch.SerializeVersioned(), patch.SerializePrompt(), patch.SerializeTrimmed(), updater.ToInitializeJSON(), updater.ToSafeModeJSON(), updater.ToPatcherJSON() })
        {
            // Wherever a layout puts its entries, they must form one array of exactly two
            // elements.
            Assert.Equal(2, LongestArray(written));
        }

        // Each reader looks for its entries under its own keys.
        JsonArray two = new JsonArray();
        two.Add(entry.ToJson());
        two.Add(entry.ToJson());
        JsonObject document = new JsonObject();
        // The same two-element array is stored under every key, so each reader finds it whichever
        // of these keys it looks under.
        foreach (string key in new[] { "/Users/devuser/Projects/SampleProject/SampleApp/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", "Closed", "LastWriting", "Failed to download [{0}] files after [{1}] retries", ".", "100%", "\\b", "PatcherUpdaterSafeMode => {0}\n", "Context is set to dirty: updater restart required. The files ", "[" })
        {
            document.Add(key, two);
        }

        foreach (Action<JsonNode> read in new Action<JsonNode>[] { patch.FromJsonA, patch.FromJsonB, patch.FromJsonC })
        {
            // Cleared before each read, so a count of 2 shows that this reader filled the list and
            // not an earlier one.
            patch.Entries = null;
            read(document);
            Assert.Equal(2, patch.Entries.Count);
        }

        foreach (Action<JsonNode> read in new Action<JsonNode>[] { updater.FromDebugJSON, updater.FromReportJSON })
        {
            updater.Entries = null;
            read(document);
            Assert.Equal(2, updater.Entries.Length);
            // The elements must be built, not only the array sized.
            Assert.NotNull(updater.Entries[0]);
        }
    }

    [Fact]
    public void SafeModeDefinitionRoundTrips()
    {
        UpdaterSafeModeDefinition written = new UpdaterSafeModeDefinition { ArchiveName = "safe.zip", ExecutableToRun = "Repair.sh" };
        UpdaterSafeModeDefinition read = new UpdaterSafeModeDefinition();
        read.FromJsonObject(JsonNode.Parse(written.ToJson()));

        Assert.Equal(("safe.zip", "Repair.sh"), (read.ArchiveName, read.ExecutableToRun));
    }

    [Fact]
    public void TextIsCompactOrIndented()
    {
        JsonArray list = new JsonArray();
        list.Add(JsonNode.Create("a \"q\""));
        list.Add(JsonNode.Create(true));
        JsonObject node = new JsonObject();
        node.Add("List", list);
        // 9007199254740993 is 2^53 + 1, the first integer a double cannot hold. It only survives
        // if numbers are kept as 64-bit integers.
        node.Add("Size", new JsonNumber(9007199254740993L));

        StringBuilder compact = new StringBuilder();
        // Compact output has no whitespace even though an indent level of 2 and a step of 2 are
        // passed.
        node.WriteToStringBuilder(compact, 2, 2, JsonTextMode.Compact);
        Assert.Equal("{\"List\":[\"a \\\"q\\\"\",true],\"Size\":9007199254740993}", compact.ToString());

        StringBuilder indented = new StringBuilder();
        node.WriteToStringBuilder(indented, 0, 2, JsonTextMode.Indent);
        // Indent mode puts a space after each colon and two spaces per nesting level.
        Assert.Equal("{\n  \"List\": [\n    \"a \\\"q\\\"\",\n    true\n  ],\n  \"Size\": 9007199254740993\n}", indented.ToString());
        Assert.Equal(9007199254740993L, JsonNode.Parse(indented.ToString())["Size"].AsLong);
    }

    [Fact]
    public void PairEnumeratorWalksMembersAndRestarts()
    {
        JsonNode node = JsonNode.Parse("{\"a\":1,\"b\":\"x\"}");
        JsonNode.PairEnumerator pairs = new JsonNode.PairEnumerator(node);
        List<string> seen = new List<string>();
        foreach (KeyValuePair<string, JsonNode> pair in pairs)
        {
            seen.Add(pair.Key + "=" + pair.Value.Value);
        }

        Assert.Equal(new[] { "a=1", "b=x" }, seen);
        // After the foreach, Next still yields both pairs and then answers false once they run
        // out.
        Assert.True(pairs.Next());
        Assert.True(pairs.Next());
        Assert.False(pairs.Next());
        pairs.Restart();
        Assert.True(pairs.Next());
        Assert.Equal("a", pairs.CurrentPair().Key);
        pairs.Release();
        // After Release, Next answers false even though a pair remains.
        Assert.False(pairs.Next());
    }

    [Theory]
    [InlineData("{\"a\":1")]
    [InlineData("{\"a\" 1}")]
    [InlineData("[1,]")]
    [InlineData("{\"a\":1} x")]
    [InlineData("\"open")]
    public void MalformedTextIsRefused(string text)
    {
        // The texts are, in order: cut short, missing a colon, a trailing comma, text after the
        // value, and an open string. Each must throw rather than return a partial tree.
        Assert.Throws<FormatException>(() => JsonNode.Parse(text));
    }
}
