/// <summary>
/// 全局设置
/// </summary>
public static class Global
{
    //当前语言：Constant.CN 或 Constant.US
    public static string language = Constant.CN;

    /// <summary>
    /// 数据表名的语言后缀：国内版没有后缀，国外版为 "_usa"
    /// </summary>
    public static string GetLanguage()
    {
        if (language == Constant.CN)
            return "";
        return "_" + language;
    }
}
