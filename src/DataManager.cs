/*
 * Caches tab-separated text tables, level rows, map layouts and image bundles in static
 * collections that every caller shares. The single instance is created on the first GetInstance
 * call. Its constructor always loads the error table, and when a map editor exists it also loads
 * the level table, its JSON rows and the map files. Level accessors then read LevelJoList by
 * index, and a map layout saved in player preferences is applied ahead of the loaded list. Clear
 * empties the caches but keeps the instance, so the constructor does not run again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;



public class DataManager
{
    /// <summary>
    /// Created lazily by GetInstance.
    /// </summary>
    private static DataManager instance = null;

    private static List<JSONObject> levelJoList = new List<JSONObject>();
    private static List<JSONObject> currentLevelJoList = new List<JSONObject>();
    private static List<JSONObject> mapJoList = new List<JSONObject>();
    public string[] levelNameData;
    public static Dictionary<string, List<List<string>>> all = new Dictionary<string, List<List<string>>>();
    private static Dictionary<string, AssetBundle> imageAsset = new Dictionary<string, AssetBundle>();


    public static DataManager GetInstance()
    {
        if (instance == null)
            instance = new DataManager();

        return instance;
    }

    public static void Clear()
    {
        // Only references are dropped here; no AssetBundle is unloaded.
        imageAsset.Clear();
        LevelJoList.Clear();
        CurrentLevelJoList.Clear();
        mapJoList.Clear();
        all.Clear();
        GC.Collect();
    }
    public static List<JSONObject> LevelJoList
    {
        get
        {
            return levelJoList;
        }

        set
        {
            levelJoList = value;
        }
    }

    public static List<JSONObject> CurrentLevelJoList
    {
        get
        {
            return currentLevelJoList;
        }

        set
        {
            currentLevelJoList = value;
        }
    }

    public DataManager()
    {
        if (MapEditor.GetInstance() != null)
        {
            // Order matters: LoadAllLevelData reads the levelData table stored just before it.
            // LoadMapData, when GameMain.GetInstance() returns null, takes its file count from
            // MapEditor.Level_max, which LoadAllLevelData sets.
            LoadString(Resources.Load<TextAsset>("levelData").text, "levelData");
            LoadAllLevelData();
            LoadMapData();
        }
        LoadString(Resources.Load<TextAsset>("errorData").text, "errorData");
    }

    public static void ClearImageAsset()
    {
    }

    public static void SetImageAsset(string name, AssetBundle ab)
    {
        // The image/ prefix and every hyphen are removed, so "image/a-b" and "ab" share one key;
        // an entry already under that key is replaced by the new bundle.
        name = name.Replace("image/", "").Replace("-", "");
        if (!imageAsset.ContainsKey(name))
        {
            imageAsset.Add(name, ab);
        }
        else
        {
            imageAsset.Remove(name);
            imageAsset.Add(name, ab);
        }
    }

    public static bool GetImageAsset(string name, out AssetBundle ab)
    {
        // The same normalisation as SetImageAsset keeps lookups matching the stored keys.
        name = name.Replace("image/", "").Replace("-", "");
        return imageAsset.TryGetValue(name, out ab);
    }

    public static void LoadString(string str, string fileName)
    {
        List<List<string>> list2;
        // A table already loaded under this name is replaced, not merged.
        if (all.TryGetValue(fileName, out list2))
        {
            all.Remove(fileName);
        }

        List<List<string>> list = new List<List<string>>();
        // Rows are split on newline and cells on tab, so "id\tname\n1\tA" becomes [[id, name], [1,
        // A]]; a trailing newline adds a last row holding one empty cell.
        string[] s1 = str.Split('\n');

        for (int i = 0; i < s1.Length; i++)
        {
            // Lines may end in "\r\n"; only a trailing "\r" is dropped.
            if (s1[i].EndsWith("\r"))
                s1[i] = s1[i].Substring(0, s1[i].Length - 1);
            string[] s2 = s1[i].Split('\t');
            List<string> list1 = new List<string>();

            for (int j = 0; j < s2.Length; j++)
            {
                list1.Add(s2[j]);
            }
            list.Add(list1);
        }

        all.Add(fileName, list);
    }

    public void SaveMapData(GameObject model, int level)
    {
        // level is 1-based while mapJoList is 0-based. The JSON is written to a file under the
        // project's Resources folder and also stored in PlayerPrefs, which InitMap checks first.
        mapJoList[level - 1] = JSONTemplates.FromModel(model);
        StreamWriter data_writer_strteam = new System.IO.FileInfo(Application.dataPath + "/Resources/mapData-" + level + ".json").CreateText();
        data_writer_strteam.WriteLine(mapJoList[level - 1].ToString());
        data_writer_strteam.Flush(); // 确保写入
        data_writer_strteam.Close();// 关闭文件
        data_writer_strteam.Dispose();// 销毁文件
        PlayerPrefs.SetString("mapData-" + level, mapJoList[level - 1].ToString());
    }

    public void InitMap(ref GameObject model, int index)
    {
        // index is a LevelJoList position that GetLevelID turns into the map number; a saved
        // PlayerPrefs copy wins over the loaded map list.
        if (PlayerPrefs.HasKey("mapData-" + GetLevelID(index)))
        {
            JSONObject jo = new JSONObject(PlayerPrefs.GetString("mapData-" + GetLevelID(index)));
            Debug.Log(" leveldata  HasKey " + jo.ToString());
            JSONTemplates.ToModel(jo, ref model);
            return;
        }
        JSONObject jo1 = mapJoList[GetLevelID(index) - 1];
        JSONTemplates.ToModel(jo1, ref model);
    }

    public static bool GetList(string key, out List<List<string>> outlist)
    {
        // The current language code is appended, so a table must be loaded under its name plus
        // that suffix.
        return all.TryGetValue(key + Global.GetLanguage(), out outlist);
    }

    public static string GetErrorData(string code)
    {
        int findInt = 0;
        List<List<string>> outlist;
        if (!all.TryGetValue("errorData", out outlist))
            return null;
        // Row 0 is the header. Scanning stops at the first row whose cell count differs from it,
        // such as the single empty cell left by a trailing newline, and later rows are never
        // searched. Column 0 holds the code and column 2 the returned text.
        for (int i = 1; i < outlist.Count; i++)
        {

            if (i > 0 && outlist[i].Count != outlist[0].Count)
            {
                break;
            }
            string sid = outlist[i][0];
            if (code == sid)
            {
                findInt = i;
                break;
            }
        }
        // An unknown code leaves findInt at 0 (the header row), so null is returned.
        return findInt == 0 ? null : outlist[findInt][2];
    }

    public static void LoadAllLevelData()
    {
        // Only CurrentLevelJoList is cleared, so each call appends its rows to LevelJoList again.
        // The levelData table must already be loaded, because a missing one leaves outlist null.
        CurrentLevelJoList.Clear();
        List<List<string>> outlist;
        all.TryGetValue("levelData", out outlist);
        for (int i = 1; i < outlist.Count; i++)
        {

            if (i > 0 && outlist[i].Count != outlist[0].Count)
            {
                break;
            }
            // Columns are read in order as id, name, res_name, res_path and suction, and id and
            // suction must parse as integers. The same object goes into both lists.
            JSONObject a = new JSONObject();
            a.AddField("id", int.Parse(outlist[i][0]));
            a.AddField("name", outlist[i][1]);
            a.AddField("res_name", outlist[i][2]);
            a.AddField("res_path", outlist[i][3]);
            a.AddField("suction", int.Parse(outlist[i][4]));
            a.AddField("weigh", "");
            CurrentLevelJoList.Add(a);
            LevelJoList.Add(a);
        }
        if (MapEditor.GetInstance() != null)
        {
            MapEditor.Level_max = outlist.Count - 1;
        }
    }

    public static int GetLevelNumRemainder()
    {
        // Counts the levels left after the current one: with 10 levels and index 7 the result is
        // 2.
        return LevelJoList.Count - GameMain.GetInstance().LevelDataIndex - 1;
    }
    public static bool IsLoadLevellistLevel()
    {
        // True once the remaining count falls to the look-ahead threshold or below.
        if (GetLevelNumRemainder() <= GameMain.Load_advance_level)
            return true;
        return false;
    }

    public static int GetSuction(int index)
    {
        // The numeric field is turned back into text and parsed again.
        return int.Parse(LevelJoList[index]["suction"].ToString());
    }
    public static string GetABName(int index)
    {
        return LevelJoList[index]["res_path"].str;
    }
    public static string GetModelName(int index)
    {
        return LevelJoList[index]["res_name"].str;
    }
    public static int GetLevelServerID(int index)
    {
        return int.Parse(LevelJoList[index]["id"].ToString());
    }
    public static int GetLevelID(int index)
    {
        // The first five characters of res_name are skipped and the rest must be an integer, so
        // "abcde12" gives 12.
        return int.Parse(LevelJoList[index]["res_name"].str.Substring(5));
    }
    public static string GetLevelName(int index)
    {
        return LevelJoList[index]["name"].str;
    }
    public static int GetLevelMax()
    {
        return LevelJoList.Count;
    }
    public static void LoadMapData(AssetBundle ab = null)
    {
        mapJoList = new List<JSONObject>();
        int len;
        if (ab != null)
        {
            // With a bundle, mapData files are tried in sequence from 1, one per asset name, and
            // the method returns before the count-based path. Missing numbers are skipped, so
            // later maps shift down in the list.
            for (int l = 0; l < ab.GetAllAssetNames().Length; l++)
            {
                TextAsset file = ab.LoadAsset<TextAsset>("mapData-" + (l + 1));
                if (file != null)
                {
                    mapJoList.Add(new JSONObject(file.text));
                }
            }
            return;
        }
        // Without a bundle, the count comes from whichever level maximum applies, and each mapData
        // file from 1 to that count must exist in Resources.
        if (GameMain.GetInstance() != null)
        {
            len = GameMain.Level_max;
        }
        else if (MapEditor.GetInstance() != null)
        {
            len = MapEditor.Level_max;
        }
        else
        {
            len = 0;
        }

        for (int i = 0; i < len; i++)
        {
            TextAsset file = Resources.Load<TextAsset>("mapData-" + (i + 1));
            mapJoList.Add(new JSONObject(file.text));
        }

    }
}
