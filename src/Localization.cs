/*
 * A fixed table, filled once and never changed, answers every lookup through GetText.
 */
using System.Collections.Generic;

/// <summary>
/// The texts the scripts ask for, in the game's language. An unknown key returns the key.
/// </summary>
public static class Localization
{
    /// <summary>
    /// Keys are matched exactly and case-sensitively, and the table mixes casings such as MEAT and
    /// HaveOne, so a caller must use each key as written here.
    /// </summary>
    static readonly Dictionary<string, string> texts = new Dictionary<string, string>
    {
        { "MEAT", "生肉" },
        { "SKIN", "兽皮" },
        { "OLDKEY", "旧钥匙" },
        { "HaveOne", "你已经有一把钥匙了" },
        { "CHESTEMPTY", "箱子是空的" },
        { "NOKEY", "钥匙打不开这扇门" },
        { "Inventory", "背包" },
        { "Continue", "继续" },
        { "MainMenu", "主菜单" },
        { "SensCamera", "镜头灵敏度" },
        { "Crafts", "制作" },
        { "Details", "零件" },
        { "Tools", "工具" },
        { "RaftUp", "木筏升级" },
        { "AutoHook", "自动收钩" },
        { "QA", "画质 " },
        { "BellTut", "敲响铃铛，开始你的海上求生" },
        { "InvTut", "打开背包查看收集到的物品" },
        { "CraftsTut", "用收集的材料制作工具" },
        { "HookTut", "扔出鱼钩，钩回海上漂浮的物品" },
        { "HammerTut", "用锤子扩建你的木筏" },
        { "AxeTut", "用斧头拆除不需要的木筏部件" },
        { "FilterTut", "用净水器把海水变成淡水" },
        { "CookTut", "在烤架上烤熟食物" },
        { "CamTut", "滑动屏幕转动视角" }
    };

    public static string GetText(string key)
    {
        string text;
        // A null key throws ArgumentNullException from the dictionary rather than being returned.
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
