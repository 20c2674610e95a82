using System;
using System.Collections.Generic;
using System.IO;
using Launcher.Core.Versioning;
using Launcher.Launcher.Scripts.UI;
using UnityEngine;
using Xunit;
using Version = Launcher.Core.Versioning.Version;

public class FoundationTests
{
    [Fact]
    public void VersionsParseCompareAndBump()
    {
        Version version = new Version("1.4.7");
        Assert.Equal("1.4.7", version.ToString());
        Assert.True(version < new Version(1, 5, 0));
        Assert.True(version.IsNewerThan(Version.CreateFromString("1.4.6")));
        Assert.Equal(new Version(1, 4, 7), version);
        Assert.Contains(version, new List<IVersion> { new Version(1, 4, 7) });
        version.IncreaseMinor();
        // Raising the minor part resets the patch part to 0. Raising the major part resets both,
        // so 1.5.0 becomes 2.0.0 and then 2.0.1.
        Assert.Equal("1.5.0", version.ToString());
        version.IncreaseMajor();
        version.IncreasePatch();
        Assert.Equal("2.0.1", version.ToString());
        Assert.Throws<ArgumentOutOfRangeException>(() => new Version(1, -1, 0));
        // A blank string is refused as if it were null.
        Assert.Throws<ArgumentNullException>(() => new Version(" "));
    }

    [Fact]
    public void ByteArraysCompareByEveryByte()
    {
        Assert.True(ByteArrayComparer.AreEqual(new byte[] { 1, 2, 3 }, new byte[] { 1, 2, 3 }));
        Assert.False(ByteArrayComparer.AreEqual(new byte[] { 9, 2, 3 }, new byte[] { 1, 2, 3 }));
        Assert.False(ByteArrayComparer.AreEqual(new byte[] { 1, 2 }, new byte[] { 1, 2, 3 }));
        // Only index 1 is compared, so 9 against 1 at index 0 does not matter.
        Assert.True(ByteArrayComparer.SecondByteEquals(new byte[] { 9, 2, 3 }, new byte[] { 1, 2, 3 }));
    }

    [Fact]
    public void ItemsSortByKey()
    {
        List<SortableItem> items = new List<SortableItem> { new SortableItem { SortKey = 3 }, new SortableItem { SortKey = 1 }, new SortableItem { SortKey = 2 } };
        items.Sort(new SortableItemComparer());
        Assert.Equal(new[] { 1, 2, 3 }, items.ConvertAll(item => item.SortKey));
    }

    [Fact]
    public void DirectoryHelpersCopyClearAndDelete()
    {
        string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        string source = Path.Combine(root, "source");
        string target = Path.Combine(root, "target");
        IOHelper.CreateDirectory(Path.Combine(source, "sub"));
        File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "a");
        File.WriteAllText(Path.Combine(source, "b.txt"), "b");
        // Read-only so that ClearDirectory has to remove a read-only file.
        File.SetAttributes(Path.Combine(source, "b.txt"), FileAttributes.ReadOnly);
        // On Unix this drops the leading slash, so the whole source path is nested again inside
        // source. The copy must carry that deep folder over under the same relative name.
        string nested = source.TrimStart(Path.DirectorySeparatorChar);
        IOHelper.CreateDirectory(Path.Combine(source, nested));
        File.WriteAllText(Path.Combine(source, nested, "c.txt"), "c");

        IOHelper.CopyDirectory(source, target);
        Assert.Equal("a", File.ReadAllText(Path.Combine(target, "sub", "a.txt")));
        Assert.Equal("c", File.ReadAllText(Path.Combine(target, nested, "c.txt")));
        Assert.False(IOHelper.IsDirectoryEmpty(target));

        IOHelper.ClearDirectory(source);
        Assert.True(IOHelper.IsDirectoryEmpty(source));
        Assert.True(IOHelper.DeleteDirectory(target));
        Assert.False(Directory.Exists(target));
        // A missing folder throws here rather than counting as empty.
        Assert.Throws<DirectoryNotFoundException>(() => IOHelper.IsDirectoryEmpty(target));
        Directory.Delete(root, true);
    }

    [Fact]
    public void ProgressCountsToAPercentage()
    {
        ProgressTracker tracker = new ProgressTracker { Max = 1000 };
        tracker.Add(250);
        // 250 of 1000 is 25 percent.
        Assert.Equal(25, tracker.Percent);
        tracker.Current = 5000;
        // A value above Max is held at Max.
        Assert.Equal(1000, tracker.Current);
        // With Max left unset, Percent is 0.
        Assert.Equal(0, new ProgressTracker().Percent);
    }

    [Fact]
    public void SpeedComesFromBytesBetweenSamples()
    {
        TransferSpeedCounter counter = new TransferSpeedCounter();
        counter.AddBytes(1024 * 1024);
        System.Threading.Thread.Sleep(100);
        counter.Sample();
        // 1 MiB over about 0.1 s is about 10 MiB/s. The bounds allow a sleep of up to a second and
        // a little slack above.
        Assert.InRange(counter.Speed, 1024 * 1024, 1024 * 1024 * 11);
        Assert.EndsWith(" MB/s", counter.SpeedText);
        counter.SampleLatest();
        // No bytes arrived since the last sample, so the speed drops to 0 while MaxSpeed keeps the
        // earlier peak.
        Assert.Equal(0, counter.Speed);
        Assert.True(counter.MaxSpeed > 0);
    }

    [Fact]
    public void ProductionStatShowsRateAndWorkers()
    {
        WorkerProductionStat stat = new WorkerProductionStat(new WorkerPool { WorkerCount = 3 }) { ProductionRate = 1.5 };
        Assert.Equal("1.50/s on 3 workers", stat.DisplayText);
    }

    [Fact]
    public void ProgressBarFillsToItsProgress()
    {
        ProgressBar bar = new GameObject().AddComponent<ProgressBar>();
        bar.Bar = new GameObject().AddComponent<RectTransform>();
        bar.Bar.anchorMax = new Vector2(1f, 1f);
        bar.Progress = 0.25f;
        // Update is not public, so it is called by reflection as the engine would. Only the x
        // anchor follows Progress; y is left at 1.
        typeof(ProgressBar).GetMethod("Update", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(bar, null);
        Assert.Equal(0.25f, bar.Bar.anchorMax.x);
        Assert.Equal(1f, bar.Bar.anchorMax.y);
    }

    [Fact]
    public void OptionsScreenOpensAndCloses()
    {
        OptionsScreen screen = new GameObject().AddComponent<OptionsScreen>();
        // The object starts active, so Close has to turn it off.
        screen.Close();
        Assert.False(screen.gameObject.activeSelf);
        screen.Open();
        Assert.True(screen.gameObject.activeSelf);
    }
}
