/*
 * Holds shared constants for server routes, platform bridge names and feature switches, plus
 * static helpers used across the game. MergePart first advances the help tutorial, then rebuilds a
 * dragged part and its target into one parent chain under the model. GetTopPart climbs back up to
 * the head of such a chain. The other helpers format numbers, colours and timestamps, build
 * distinct keys from a static counter, and read loose null strings and integer flags.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Constant
{
    public enum ConnectMode
    {
        local,
        onlien,
    }
    public enum AndroidPost
    {
        unity,
        android,
    }
    public enum TileMode
    {
        show,
        hide,
    }
    /// <summary>
    /// The base address ends in a slash and the route constants below carry none.
    /// </summary>
    public const string URL = "http://203.0.113.10:19530/";
    public const string TestToken = "YOUR_TEST_TOKEN";
    public const string VISIT = "user/visit";
    public const string WX = "user/wx";
    public const string GAMEDATA = "user/game";
    public const string LEVELLIST = "stage/list";
    public const string CONFIG = "client/conf";
    public const string VERSION = "client/version";
    public const string AD = "ad/conf";
    public const string PAYLIST = "pay/list";
    public const string PAYSTART = "pay/start";
    public const string PAYHISTORY = "pay/history";
    public const string REWARD = "reward";
    public const string REWARDAD = "rewardad";
    public const string REWARD_AD_CONFIG = "reward/ad";
    public const string TASKLIST = "task/list";
    //壳接入安卓Java类名
    public const string ANDOID_CLASS = "UnityBridge";
    //壳接入安卓交互方法名
    public const string ANDOID_METHOD_POST = "postMessage";
    public const string USER_REDPACKET_GET = "user/redpacket/get";
    public const string GAMEWIN = "stage/success";
    public const string ITEMUSE = "user/item/use";
    public const string ITEMADD = "user/item/add";
    public const string CONDITION_UPDATE = "condition/update";
    public const string TOOL_OPENSPECIAL = "tool/openspecial";
    public struct ConditionType
    {
        public const string ad = "ad";
        public const string adset = "adset";
        public const string special = "special";
        public const string share = "share";
    }

    //拉取关卡列表LEVELLIST地址
    public const string oss = "http://m.puzzle-cdn.example/pintu/mapData-1.json";
    public const TileMode TileModeState = TileMode.hide;
    public const ConnectMode ConnectModeState = ConnectMode.onlien;
    public const AndroidPost AndroidPostState = AndroidPost.android;
    public const string ANDROIDCLASS = "com.meltadex.game.pjds.UnityBridge";
    public const float TILE_DISTANCE_MAX = 0.5f;
    public const float TILE_DISTANCE_MIN = 0.01f;
    // 像素点转换单位
    public const float PIXELRATE = 0.4658475f;

    public const string CN = "china";//国内
    public const string US = "usa";//国外
    /// <summary>
    /// Running counter shared by every call to GetEventKay; it is static and never reset, so it
    /// only grows while the app runs.
    /// </summary>
    static float keyL;
    //模型组合动画
    public static void MergePart(Transform model, Transform partT1, Transform partT2)
    {
        // The tutorial target is recorded first. Steps 1 to 3 each pass CheckHelp the next step
        // number, and steps 1 and 2 also pass the model parts the next hint points at, all before
        // the hierarchy changes below.
        HelpUI.GetInstance().target1 = partT1.gameObject;
        if (HelpUI.GetInstance().StepNum == 1 && HelpUI.GetInstance().target1 == partT1.gameObject)
        {
            HelpUI.GetInstance().CheckHelp(2, model.GetComponent<Model>().partArray[2].gameObject, model.GetComponent<Model>().partArray[0].gameObject);
        }
        else if (HelpUI.GetInstance().StepNum == 2 && HelpUI.GetInstance().target1 == partT1.gameObject)
        {
            HelpUI.GetInstance().CheckHelp(3, model.GetComponent<Model>().partArray[3].gameObject, model.GetComponent<Model>().partArray[0].gameObject);
        }
        else if (HelpUI.GetInstance().StepNum == 3 && HelpUI.GetInstance().target1 == partT1.gameObject)
        {
            HelpUI.GetInstance().CheckHelp(4, null, null);
        }
        // Attaching partT1 under partT2 first lets GetComponentsInChildren collect both groups in
        // one array, plus partT2 itself when it has a Part.
        partT1.SetParent(partT2);
        Part[] part = partT2.GetComponentsInChildren<Part>();
        for (int i = 0; i < part.Length; i++)
        {
            // Every collected part is lifted to sit directly under the model, which undoes the old
            // nesting before the chain is rebuilt.
            part[i].transform.SetParent(model.transform);
        }
        //按子节点排序
        for (int i = 0; i < part.Length; i++)
        {
            // Swapping whenever part[i] has the larger siblingIndex, across every j, leaves the
            // array in descending siblingIndex order; for indices 3, 1, 2 the outer passes give
            // 1,3,2 then 3,1,2 then 3,2,1.
            for (int j = 0; j < part.Length; j++)
            {
                if (part[i].siblingIndex > part[j].siblingIndex)
                {
                    Part p = part[i];
                    part[i] = part[j];
                    part[j] = p;        
                }
            }
        }
        // Each part becomes the child of the next one in the array, so the part with the smallest
        // siblingIndex stays under the model as the head and the largest sits deepest; with 3, 2,
        // 1, part 3 goes under 2 and 2 under 1.
        for (int i = 0; i < part.Length; i++)
        {
            if(i!= part.Length-1)
            {
                part[i].transform.SetParent(part[i+1].transform);
            }
        }
    }
    //递归找到顶端ModelPart
    public static Transform GetTopPart(Transform p)
    {
        // The part must have an ancestor tagged Model, and the climb returns the transform just
        // below it; reaching the scene root first makes p.parent null and throws.
        if (p.parent.tag == "Model")
        {
            return p;
        }
        return GetTopPart(p.parent);
    }
    // 数值转 K M G T
    public static double ConvertToKMG(double data, out string unit, int decimalPlaces = 2)
    {
        // The band is picked by absolute value, so negatives get the same unit as positives:
        // 1234567 is below 1000^3 and returns 1.23 with unit M, and -2500 returns -2.5 with K.
        int K_unit = 1000;
        if (Math.Abs(data) < K_unit)
        {
            unit = "";
            return Math.Round(data, decimalPlaces);
        }
        else if (Math.Abs(data) < Math.Pow(K_unit, 2))
        {
            unit = "K";
            // Math.Round with a digit count rounds midpoints to even, and a value just under a
            // band limit can round up inside the lower unit, as 999999.999 gives 1000 with unit K.
            return Math.Round(data / K_unit, decimalPlaces);
        }
        else if (Math.Abs(data) < Math.Pow(K_unit, 3))
        {
            unit = "M";
            return Math.Round(data / Math.Pow(K_unit, 2), decimalPlaces);
        }
        else if (Math.Abs(data) < Math.Pow(K_unit, 4))
        {
            unit = "G";
            return Math.Round(data / Math.Pow(K_unit, 3), decimalPlaces);
        }
        unit = "T";
        return Math.Round(data / Math.Pow(K_unit, 4), decimalPlaces);
    }

    //Hex色值转unty Color
    public static Color HexToColor(string hex)
    {
        // Every "0x" and "#" is stripped wherever it appears, and a string left shorter than six
        // digits makes Substring throw.
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        // Alpha starts at 1, so a six-digit string yields an opaque colour; only an eight-digit
        // string overrides it.
        float a = 1f;
        float r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f;
        }
        // "FF8000" gives (1, 0.502, 0, 1); "FF800080" gives alpha 0.502.
        return new Color(r, g, b, a);
    }
    public static string TimeStampToDateString(string timeStamp)
    {
        // The Unix epoch is moved into local time first, so the seconds added yield local
        // wall-clock text; double.Parse reads the stamp with the current culture and throws on
        // non-numeric input.
        DateTime startTime = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), TimeZoneInfo.Local);
        return startTime.AddSeconds(double.Parse(timeStamp)).ToString("MM月dd日 HH:mm:ss");
    }
    public static string GetTimeStamp(bool bflag = false)
    {
        // The epoch here has an unspecified kind and the subtraction ignores kinds, so the span is
        // measured against the UTC clock.
        TimeSpan cha = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long t;
        if (bflag)
        {
            //精确到秒
            t = Convert.ToInt64(cha.TotalSeconds);
        }
        else
        {
            //精确到毫秒
            t = Convert.ToInt64(cha.TotalMilliseconds);
        }
        // The result is a query-string fragment, not a bare number, and Convert.ToInt64 rounds the
        // fractional part to the nearest whole value.
        return "?v=" + t;
    }

    // 拉取三方数据时 为防止数据重复， 增加key值
    public static string GetEventKay()
    {
        TimeSpan cha = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Each call adds about 57.3 to the counter, so two keys built in the same millisecond
        // still differ: the first call appends 57.29578 and the next about 114.59 after the
        // millisecond count.
        keyL += Mathf.Rad2Deg;
        return Convert.ToInt64(cha.TotalMilliseconds) + keyL.ToString();
    }

    public static bool IsNullStr(string s)
    {
        // The literal text null in three casings counts as empty, alongside a real null or empty
        // string.
        if (s == null || s.Equals("null") || s.Equals("Null") || s.Equals("NULL") || s.Equals(string.Empty) || string.IsNullOrEmpty(s))
            return true;
        return false;
    }

    public static bool IntToBool(int v)
    {
        // Only 1 maps to true; 0 and every other value, such as 2 or -1, give false.
        if (v == 0)
            return false;
        else if (v == 1)
            return true;
        return false;
    }
}
