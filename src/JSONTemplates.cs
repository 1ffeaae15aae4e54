/*
 * Turns map JSON into a model's parts and tiles and turns the live layout back into the same
 * format. ToModel clears the model, builds one tagged Part per entry with an Image, a
 * BoxCollider2D and tile children, takes sprites from the current level's bundle through GameMain
 * and DataManager, and fills the Model's part array and effect table. FromModel gathers Parts at
 * any depth, orders them by siblingIndex and measures them against the model, so nesting after
 * merges does not change the output. Every number written is rounded to hundredths.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图数据与模型之间的转换
/// 地图格式（坐标为画布单位，1单位 = 1080x1920 屏幕上的 1 像素）：
/// {"parts":[{"sprite":"part0","x":0,"y":100,"w":240,"h":240,"tiles":[{"num":"1","x":-120,"y":0}]}],
///  "effects":{"1-2":[{"x":-120,"y":0}]}}
/// parts 按 siblingIndex 排列，x/y 为部件在模型内的本地坐标，w/h 为部件尺寸，sprite 为图片名（也是部件物体名）；
/// tiles 为配对点在部件内的本地坐标；effects 的坐标相对键中第一个部件。
/// </summary>
public static class JSONTemplates
{
    public const float TILE_SIZE = 20f;//配对点大小

    /// <summary>
    /// 按地图数据在 model 下生成部件和配对点
    /// </summary>
    public static void ToModel(JSONObject map, ref GameObject model)
    {
        //清除旧部件
        for (int i = model.transform.childCount - 1; i >= 0; i--)
        {
            // Backwards because each removal shifts the later indices; DestroyImmediate makes the
            // old children go before the new ones are added.
            Object.DestroyImmediate(model.transform.GetChild(i).gameObject);
        }
        Model m = model.GetComponent<Model>();
        if (m == null)
            m = model.AddComponent<Model>();
        // Replaced on every call, so effect points from an earlier map do not carry over.
        m.mergeEffectDic = new Dictionary<string, List<Vector3>>();

        // With no bundle the sprites stay null, but the parts are still built.
        AssetBundle ab = GetLevelBundle();
        JSONObject parts = map["parts"];
        // A missing parts array gives an empty part array.
        int count = parts == null ? 0 : parts.Count;
        m.partArray = new Part[count];
        for (int i = 0; i < count; i++)
        {
            JSONObject jp = parts[i];
            string spriteName = jp["sprite"].str;
            Vector2 size = new Vector2(jp["w"].n, jp["h"].n);

            GameObject go = new GameObject(spriteName);
            // The "part" tag is what Program.Show uses to print positions.
            go.tag = "part";
            RectTransform rt = go.AddComponent<RectTransform>();
            rt.SetParent(model.transform, false);
            rt.sizeDelta = size;
            rt.localScale = Vector3.one;
            rt.localPosition = new Vector3(jp["x"].n, jp["y"].n, 0);
            Image image = go.AddComponent<Image>();
            image.sprite = LoadSprite(ab, spriteName);
            // The collider has the same size as the image rect.
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            Part part = go.AddComponent<Part>();
            // Keeps the map order; FromModel sorts by it to write parts back in that order.
            part.siblingIndex = i;
            m.partArray[i] = part;

            JSONObject tiles = jp["tiles"];
            // Tiles are optional; a part without them gets no tile children.
            for (int j = 0; tiles != null && j < tiles.Count; j++)
            {
                JSONObject jt = tiles[j];
                // Named after its num, so num "1" gives "tile1".
                GameObject tileGo = new GameObject("tile" + jt["num"].str);
                RectTransform trt = tileGo.AddComponent<RectTransform>();
                trt.SetParent(rt, false);
                trt.sizeDelta = new Vector2(TILE_SIZE, TILE_SIZE);
                trt.localScale = Vector3.one;
                trt.localPosition = new Vector3(jt["x"].n, jt["y"].n, 0);
                //配对点只在显示模式下可见
                Image tileImage = tileGo.AddComponent<Image>();
                // Visibility is fixed when the tile is built from TileModeState at that moment.
                tileImage.enabled = Constant.TileModeState == Constant.TileMode.show;
                Tile tile = tileGo.AddComponent<Tile>();
                tile.numName = jt["num"].str;
            }
        }

        JSONObject effects = map["effects"];
        // keys[i] and effects[i] are paired by index, e.g. key "1-2" with its point list.
        for (int i = 0; effects != null && i < effects.Count; i++)
        {
            List<Vector3> list = new List<Vector3>();
            for (int j = 0; j < effects[i].Count; j++)
            {
                list.Add(new Vector3(effects[i][j]["x"].n, effects[i][j]["y"].n, 0));
            }
            // If a key repeats, the later list replaces the earlier one.
            m.mergeEffectDic[effects.keys[i]] = list;
        }
        Debug.Log("-----------ToModel parts " + count);
    }

    /// <summary>
    /// 把模型当前的布局写回地图数据（ToModel 的逆过程）
    /// </summary>
    public static JSONObject FromModel(GameObject model)
    {
        // True also collects parts on inactive objects.
        List<Part> partList = new List<Part>(model.GetComponentsInChildren<Part>(true));
        partList.Sort((a, b) => a.siblingIndex.CompareTo(b.siblingIndex));

        JSONObject parts = new JSONObject();
        parts.type = JSONObject.Type.ARRAY;
        for (int i = 0; i < partList.Count; i++)
        {
            Part part = partList[i];
            RectTransform rt = part.GetComponent<RectTransform>();
            //部件合并后会嵌套，所以用相对模型的坐标
            Vector3 pos = model.transform.InverseTransformPoint(part.transform.position);
            JSONObject jp = new JSONObject();
            jp.AddField("sprite", part.gameObject.name);
            jp.AddField("x", Round(pos.x));
            jp.AddField("y", Round(pos.y));
            // The parts were built with centred anchors, where sizeDelta is the rect's width and
            // height.
            jp.AddField("w", Round(rt.sizeDelta.x));
            jp.AddField("h", Round(rt.sizeDelta.y));
            JSONObject tiles = new JSONObject();
            tiles.type = JSONObject.Type.ARRAY;
            for (int j = 0; j < part.transform.childCount; j++)
            {
                Tile tile = part.transform.GetChild(j).GetComponent<Tile>();
                if (tile == null)
                    continue;
                JSONObject jt = new JSONObject();
                jt.AddField("num", tile.numName);
                // Only direct children with a Tile are written, each at its position inside its
                // own part.
                jt.AddField("x", Round(tile.transform.localPosition.x));
                jt.AddField("y", Round(tile.transform.localPosition.y));
                tiles.Add(jt);
            }
            jp.AddField("tiles", tiles);
            parts.Add(jp);
        }

        JSONObject effects = new JSONObject();
        effects.type = JSONObject.Type.OBJECT;
        Model m = model.GetComponent<Model>();
        // Without a Model the effects object is written empty.
        if (m != null)
        {
            foreach (KeyValuePair<string, List<Vector3>> kv in m.mergeEffectDic)
            {
                JSONObject list = new JSONObject();
                list.type = JSONObject.Type.ARRAY;
                foreach (Vector3 v in kv.Value)
                {
                    JSONObject jv = new JSONObject();
                    jv.AddField("x", Round(v.x));
                    jv.AddField("y", Round(v.y));
                    list.Add(jv);
                }
                effects.AddField(kv.Key, list);
            }
        }

        JSONObject map = new JSONObject();
        map.AddField("parts", parts);
        map.AddField("effects", effects);
        return map;
    }

    //当前关卡的图片包；没有时返回 null
    private static AssetBundle GetLevelBundle()
    {
        AssetBundle ab = null;
        GameMain gm = GameMain.GetInstance();
        // A missing GameMain or an index outside LevelJoList means no bundle.
        if (gm == null || gm.LevelDataIndex < 0 || gm.LevelDataIndex >= DataManager.LevelJoList.Count)
            return null;
        if (!DataManager.GetImageAsset(DataManager.GetABName(gm.LevelDataIndex), out ab))
        {
            Debug.LogWarning("-----------ToModel no image bundle " + DataManager.GetABName(gm.LevelDataIndex));
            return null;
        }
        return ab;
    }

    private static Sprite LoadSprite(AssetBundle ab, string spriteName)
    {
        if (ab == null)
            return null;
        Sprite sprite = ab.LoadAsset<Sprite>(spriteName);
        if (sprite == null)
            Debug.LogWarning("-----------ToModel no sprite " + spriteName);
        return sprite;
    }

    //保留两位小数，去掉浮点误差
    private static float Round(float v)
    {
        // For example, 12.3456 becomes 1234.56, rounds to 1235 and ends as 12.35; -0.004 would
        // round to -0, which the next step writes as 0.
        float r = Mathf.Round(v * 100f) / 100f;
        if (r == 0)
            r = 0;//不写出 -0
        return r;
    }
}
