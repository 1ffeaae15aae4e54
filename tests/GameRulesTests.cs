// Tests of the game's own rules: map round trip and twin geometry, DataManager's tables, Constant's conversions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MapRulesTests
{
    /// <summary>
    /// CallerFilePath fills self with this source file's compile-time path, so two GetDirectoryName
    /// steps climb from tests/GameRulesTests.cs to the folder that holds both tests and src.
    /// Callers must leave the argument out.
    /// </summary>
    public static string Repo([System.Runtime.CompilerServices.CallerFilePath] string self = "") => Path.GetDirectoryName(Path.GetDirectoryName(self));
    static string Bundles() => Path.Combine(Repo(), "src", "Bundles", "data");

    /// <summary>
    /// Lists every mapData-*.json in the bundle data folder; each map test loops over all of them
    /// and builds a fresh model for each file.
    /// </summary>
    static IEnumerable<string> Maps() => Directory.GetFiles(Bundles(), "mapData-*.json");

    /// <summary>
    /// Builds the pair of objects the map loader fills: a Canvas scaled by 0.004658475, and a child
    /// named ModelPrefab, tagged Model, with a RectTransform and a Model component. The scale
    /// matters to the twin test, whose suction limits are scaled by the same factor (0.4658475 ×
    /// 0.01).
    /// </summary>
    static GameObject NewModel()
    {
        var canvas = new GameObject("Canvas");
        canvas.transform.localScale = Vector3.one * 0.004658475f;
        var model = new GameObject("ModelPrefab");
        model.tag = "Model";
        model.AddComponent<RectTransform>().SetParent(canvas.transform, false);
        model.AddComponent<Model>();
        return model;
    }

    [Fact]
    public void EveryMapRoundTripsThroughToModelAndFromModel_EvenAfterMerging()
    {
        // Engine state is reset first so that objects left by earlier tests do not turn up in the
        // child counts or searches below.
        EngineHost.Reset();
        foreach (string file in Maps())
        {
            var map = new JSONObject(File.ReadAllText(file));
            var model = NewModel();
            JSONTemplates.ToModel(map, ref model);
            JSONTemplates.ToModel(map, ref model); // a rebuild replaces the old parts
            Part[] parts = model.GetComponentsInChildren<Part>();
            // One child per map part shows that the second ToModel call left none of the first
            // call's parts behind.
            Assert.Equal(map["parts"].Count, model.transform.childCount);
            Assert.All(parts, p => Assert.Equal("part", p.gameObject.tag));
            // The comparison is on the serialised strings, so FromModel must give back the same
            // fields, in the same order and with the same number formatting, as the file.
            Assert.Equal(map.ToString(), JSONTemplates.FromModel(model).ToString());
            for (int i = 0; i + 1 < parts.Length; i++) // nest the parts as merging does
                parts[i].transform.SetParent(parts[i + 1].transform);
            // The parts are now chained, each under the next, so the output must not depend on the
            // parts being direct children of the model.
            Assert.Equal(map.ToString(), JSONTemplates.FromModel(model).ToString());
        }
    }

    [Fact]
    public void TwinsPairUpAcrossPartsAndCoincideExactlyWhenSolved()
    {
        EngineHost.Reset();
        // Reads levelData.txt after its header row, one tab-separated row per level. Column 2,
        // minus its first five characters, names the map file. Column 4 times 0.004658475 gives
        // that level's suction distance in world units, so a value of 100 gives 0.4658475. A
        // duplicate map name makes ToDictionary throw.
        var suction = File.ReadAllLines(Path.Combine(Bundles(), "levelData.txt")).Skip(1).Select(l => l.Split('\t'))
            .ToDictionary(r => "mapData-" + r[2].Substring(5) + ".json", r => float.Parse(r[4]) * 0.4658475f * 0.01f);
        foreach (string file in Maps())
        {
            var model = NewModel();
            JSONTemplates.ToModel(new JSONObject(File.ReadAllText(file)), ref model);
            Tile[] tiles = model.GetComponentsInChildren<Tile>();
            // Tiles are grouped by numName and sorted as numbers, so "10" comes after "9";
            // int.Parse throws on a name that is not a number.
            var pairs = tiles.GroupBy(t => t.numName).OrderBy(g => int.Parse(g.Key)).ToList();
            // The sorted keys must be exactly "1" up to tiles/2, so 6 tiles must give "1", "2",
            // "3" with no gaps or repeats.
            Assert.Equal(Enumerable.Range(1, tiles.Length / 2).Select(i => i.ToString()), pairs.Select(g => g.Key));
            foreach (var g in pairs)
            {
                Assert.Equal(2, g.Count());
                // The two tiles of a pair must sit on different parts, otherwise snapping could
                // never bring them together.
                Assert.NotSame(g.First().transform.parent, g.Last().transform.parent);
                // twinsTile is set in both directions here before GetTwinsTileDistance is called
                // on either tile.
                g.First().twinsTile = g.Last(); g.Last().twinsTile = g.First();
                Assert.True(g.First().GetTwinsTileDistance() > suction[Path.GetFileName(file)], file); // apart at the start
            }
            // snap parts onto part 0 by the tile gap, as the game does, until every part is placed
            var placed = new HashSet<Transform> { model.GetComponent<Model>().partArray[0].transform };
            // Repeats passes until one places nothing. A tile whose twin's part is already placed
            // moves its own part by the offset that puts the tile exactly on its twin. placed.Add
            // returns false for a part already placed, so each part moves at most once; a part
            // linked to part 0 by no chain of twins stays unplaced.
            for (bool moved = true; moved;)
            {
                moved = false;
                foreach (var t in tiles)
                    if (placed.Contains(t.twinsTile.transform.parent) && placed.Add(t.transform.parent))
                    { t.transform.parent.position += t.twinsTile.transform.position - t.transform.position; moved = true; }
            }
            // Checks that every part reached part 0 through some chain of twins.
            Assert.Equal(model.transform.childCount, placed.Count);
            // After the snaps, every pair must coincide within 0.01, not just the pairs used for
            // placing, so the map's tile offsets have to agree across all parts.
            Assert.All(tiles, t => Assert.True(t.GetTwinsTileDistance() < 0.01f, file));
        }
    }

    [Fact]
    public void MergeEffectPositionsFollowTheFirstPartOfTheKey()
    {
        EngineHost.Reset();
        var model = NewModel();
        // Two parts with no tiles, and one effect keyed "1-2" at offset (20, 0).
        JSONTemplates.ToModel(new JSONObject("{\"parts\":[{\"sprite\":\"a\",\"x\":10,\"y\":20,\"w\":40,\"h\":40,\"tiles\":[]},{\"sprite\":\"b\",\"x\":90,\"y\":20,\"w\":40,\"h\":40,\"tiles\":[]}],\"effects\":{\"1-2\":[{\"x\":20,\"y\":0}]}}"), ref model);
        Model m = model.GetComponent<Model>();
        // The key's first number counts from 1, so "1-2" takes partArray[0], and the offset goes
        // through that part's TransformPoint.
        Assert.Equal(m.partArray[0].transform.TransformPoint(new Vector3(20, 0, 0)), m.CheckMergeEffectPos("1-2").Single());
        // A key with no entry gives an empty sequence rather than null or an exception.
        Assert.Empty(m.CheckMergeEffectPos("2-3"));
    }
}

[Collection("engine")]
public class TableRulesTests
{
    [Fact]
    public void LoadStringSplitsRowsAndTabsKeepingLastCharacters()
    {
        // Rows split on CRLF as well as on LF, and this table has no trailing newline.
        DataManager.LoadString("code\tname\tmessage\r\n1\tA\tx\r\n2\tB\tyz", "t");
        DataManager.LoadString("h\n1", "t"); // a reload replaces the table
        DataManager.LoadString("code\tname\tmessage\n1\tA\tx\n2\tB\tyz", "t2");
        // Only the rows of the second load for "t" remain, and the header line is kept as row 0.
        Assert.Equal(new[] { "h", "1" }, DataManager.all["t"].Select(r => r[0]));
        // Row 2 is the last line, with no newline after it, and its final cell keeps both of its
        // characters.
        Assert.Equal(new[] { "2", "B", "yz" }, DataManager.all["t2"][2]);
    }

    [Fact]
    public void ErrorTableAndListsByLanguage()
    {
        EngineHost.Reset();
        // Points resource loading at the repo's src/Resources so the constructor below reads the
        // real tables.
        EngineHost.ResourcesPath = Path.Combine(MapRulesTests.Repo(), "src", "Resources");
        // Clearing the static table set first leaves the constructor's loads as the only tables
        // present, apart from the one loaded below.
        DataManager.all.Clear();
        new DataManager();
        Assert.Equal("请先登录微信", DataManager.GetErrorData("20513"));
        Assert.Equal("成功", DataManager.GetErrorData("0"));
        Assert.Null(DataManager.GetErrorData("424242")); // unknown: not the header's message column
        // Only a US-suffixed levelData table exists, so under CN "levelData" is not found.
        DataManager.LoadString("id\n1", "levelData_usa");
        Assert.True(DataManager.GetList("errorData", out var list) && list.Count > 2);
        Assert.False(DataManager.GetList("levelData", out _));
        // With the language set to US, GetList finds levelData through the suffixed table and no
        // longer finds errorData, which has no suffixed copy. The finally block puts CN back so
        // later tests see the default language.
        Global.language = Constant.US;
        try { Assert.True(DataManager.GetList("levelData", out _)); Assert.False(DataManager.GetList("errorData", out _)); }
        finally { Global.language = Constant.CN; }
    }
}

/// <summary>
/// These tests touch no engine state, so they are not placed in the engine collection.
/// </summary>
public class ConstantRulesTests
{
    [Fact]
    public void ConvertToKMGPicksUnitByMagnitude()
    {
        // Each case is input, expected value and unit. 1234567 gives 1.23 with M, so the value
        // comes to two decimals. -1500 gives -1.5 with K, so the unit goes by magnitude whatever
        // the sign. Values under 1000 keep an empty unit.
        var cases = new (double v, double r, string u)[] { (999, 999, ""), (1234567, 1.23, "M"), (-1500, -1.5, "K"), (2.5e9, 2.5, "G"), (3e12, 3, "T") };
        foreach (var c in cases)
        {
            Assert.Equal(c.r, Constant.ConvertToKMG(c.v, out string unit));
            Assert.Equal(c.u, unit);
        }
    }

    [Fact]
    public void HexToColorReadsRgbThenOptionalAlpha()
    {
        // The bare, # and 0x forms read the same. 0x80 is 128, so green is 128/255, and a missing
        // alpha pair gives an alpha of 1.
        foreach (string hex in new[] { "FF8000", "#FF8000", "0xFF8000" })
            Assert.Equal(new Color(1, 128 / 255f, 0, 1), Constant.HexToColor(hex));
        // The last two of eight digits are alpha, here 0x80.
        Assert.Equal(128 / 255f, Constant.HexToColor("#FF800080").a);
    }

    [Fact]
    public void NullStringsBoolsAndDates()
    {
        // Null, empty, and "null" in any letter case all count as null strings, but a shorter
        // prefix such as "nul" does not.
        Assert.All(new[] { null, "", "null", "Null", "NULL" }, s => Assert.True(Constant.IsNullStr(s)));
        Assert.False(Constant.IsNullStr("nul"));
        Assert.True(Constant.IntToBool(1));
        // Only 1 maps to true; 2 and -1 are false as well as 0.
        Assert.All(new[] { 0, 2, -1 }, v => Assert.False(Constant.IntToBool(v)));
        // 90061 seconds is one day, one hour, one minute and one second after the epoch. The
        // expected text is formatted in local time, so the test holds in any time zone.
        Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(90061).LocalDateTime.ToString("MM月dd日 HH:mm:ss"), Constant.TimeStampToDateString("90061"));
    }
}
