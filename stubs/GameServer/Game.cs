// Stand-in for the game server's routes: one user's state in memory (one device; a request with a token
// counts as a logged-in user), every answer computed from the request and that state.
// Field types follow how the game reads them: .str -> JSON string, ToString()/int.Parse -> JSON number.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

public sealed class Game
{
    readonly string bundles, resUrl;
    readonly Dictionary<string, string> set = new Dictionary<string, string>
    {
        // client/conf
        ["pre_load_stage"] = "2", ["full_video_duration"] = "30", ["is_open_install_permission"] = "1",
        ["withdraw_stage"] = "5", ["show_protocol"] = "1", ["disagree_protocol_exit"] = "0",
        // rules
        ["start_stage"] = "1", ["batch"] = "5", ["help_count"] = "3", ["stage_diamond"] = "100", ["rate"] = "2",
        ["rate_count"] = "10", ["daily_stage_rewards"] = "100", ["red_first"] = "1", ["red_every"] = "3",
        ["red_newbie_cents"] = "30", ["red_video_cents"] = "10", ["red_newbie_diamond"] = "100", ["red_video_diamond"] = "50",
        ["diamonds_per_yuan"] = "10000", ["spins"] = "5", ["sign_days"] = "7", ["review_seconds"] = "60",
        ["order_times"] = "1", // how often each ordered (newbie) pay item may be taken
    };
    int S(string k) => int.Parse(set[k]);
    public string Setting(string k) => set.TryGetValue(k, out string v) ? v : "";

    // user state
    int stage, totalDiamond, usedDiamond, cashCents, helpCount, payTicket, visits, keySeq, spinSeq;
    int redNext, redType = 1, redTimes;
    int signedDays; string lastSign = "";
    string day = "";
    int dayLevels, dayAds, dayRates, dayRewarded, daySpins, dayPays;
    readonly Dictionary<string, int> taskCount = new Dictionary<string, int>();   // condition/update counts per pos
    readonly HashSet<string> received = new HashSet<string>();                    // task pos claimed
    readonly Dictionary<string, int> adCredit = new Dictionary<string, int>();    // videos confirmed, per pos
    readonly Dictionary<string, (string pos, int diamond, int rate)> pending = new Dictionary<string, (string, int, int)>();
    readonly Dictionary<int, int> payUsed = new Dictionary<int, int>();
    readonly List<(long time, int cents)> history = new List<(long, int)>();

    // tasks: pos, remark, action_type, action, target count, diamond, reward_type (TaskCompleteUI: 1 video, 2 video+normal, 3 free)
    static readonly (string pos, string remark, string type, string action, int target, int diamond, int rewardType)[] Tasks =
    {
        ("task_pass_level", "闯过3关", "game", "guess", 3, 100, 3),
        ("task_watch_ad", "观看3次视频", "game", "watch_ad", 3, 150, 3),
        ("task_cash", "完成1次提现", "game", "cash", 1, 200, 2),
        ("task_one_setad", "开启广告权限", "game", "ad_authorize", 1, 200, 2),
        ("task_special", "体验特别任务", "game", "special", 1, 300, 2),
        ("task_movie", "观看影视广告", "game", "movie_ad", 1, 200, 2),
        ("task_web", "浏览活动网页", "web", "http://127.0.0.1/", 1, 100, 2),
        ("task_app", "试玩推荐应用", "app", "com.example.app", 1, 100, 2),
    };
    // pay items: id, amount in cents, pay tickets, times (-1 unlimited), weigh, mode
    static readonly (int id, int cents, int ticket, int times, int weigh, string mode)[] Items =
    {
        (1, 30, 0, 1, 1, "order"), (2, 50, 3, 1, 2, "order"), (3, 100, 10, 1, 3, "order"),
        (4, 500, 20, -1, 4, "open"), (5, 1000, 40, -1, 5, "open"), (6, 2000, 80, -1, 6, "open"),
    };
    static readonly int[] Prizes = { 10, 20, 50, 100, 200, 500, 30, 80 };

    public Game(string bundles, string resUrl, Dictionary<string, string> overrides)
    {
        this.bundles = bundles;
        this.resUrl = resUrl;
        foreach (var kv in overrides) set[kv.Key] = kv.Value;
        stage = S("start_stage");
        helpCount = S("help_count");
        redNext = S("red_first");
    }

    public JsonObject Handle(string route, JsonObject p, bool loggedIn)
    {
        lock (this)
        {
            NewDay();
            try { return Route(route, p, loggedIn); }
            catch (Exception e) { return Answer(1, "server error: " + e.Message); }
        }
    }

    static JsonObject Answer(int code, string msg, JsonNode data = null) =>
        new JsonObject { ["code"] = code, ["msg"] = msg, ["data"] = data ?? new JsonObject() };

    static string Str(JsonObject p, string k) => p[k] is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : null;
    static int Int(JsonObject p, string k, int def = 0) => int.TryParse(Str(p, k), out int i) ? i : def;
    static decimal Yuan(int cents) => cents / 100m;
    static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    void NewDay()
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (today == day) return;
        day = today;
        dayLevels = dayAds = dayRates = dayRewarded = daySpins = dayPays = 0;
        foreach (var t in Tasks)
            if (!t.pos.StartsWith("task_one")) { taskCount.Remove(t.pos); received.Remove(t.pos); }
        if (signedDays >= S("sign_days")) signedDays = 0;
    }

    JsonObject Route(string route, JsonObject p, bool loggedIn)
    {
        string pos = Str(p, "pos");
        switch (route)
        {
            case "client/conf":
                return Answer(0, "ok", new JsonObject
                {
                    ["pre_load_stage"] = set["pre_load_stage"], ["full_video_duration"] = set["full_video_duration"],
                    ["is_open_install_permission"] = set["is_open_install_permission"], ["withdraw_stage"] = set["withdraw_stage"],
                    ["show_protocol"] = S("show_protocol"), ["disagree_protocol_exit"] = S("disagree_protocol_exit"),
                });
            case "user/game":
                return Answer(0, "ok", UserGame());
            case "task/list":
                return Answer(0, "ok", TaskList());
            case "stage/list":
                return StageList(Int(p, "start_stage", stage));
            case "stage/success":
                return StageSuccess(Int(p, "id"));
            case "reward/ad":
                {
                    int st = Status(pos, out int diamond, out int rewardType);
                    if (st != 1) return Answer(1, st == 2 ? "奖励已领取" : "任务未完成");
                    return Answer(0, "ok", new JsonObject
                    {
                        ["pos"] = pos,
                        ["ad"] = new JsonObject { ["reward_text"] = "看视频奖励翻倍", ["reward_type"] = rewardType },
                        ["reward"] = new JsonObject { ["diamond"] = diamond },
                    });
                }
            case "reward":
            case "rewardad":
                return Reward(route == "rewardad", pos, Str(p, "reward_key"));
            case "user/item/use":
                if (Str(p, "item") != "help") return Answer(1, "未知道具");
                if (helpCount <= 0) return Answer(1, "提示次数不足");
                helpCount--;
                return Answer(0, "ok", UserGame());
            case "user/item/add":
                if (Str(p, "item") != "help") return Answer(1, "未知道具");
                if (!UseCredit("prompt")) return Answer(1, "请先观看视频");
                helpCount++;
                return Answer(0, "ok", UserGame());
            case "user/redpacket/get":
                return RedPacket();
            case "condition/update":
                {
                    string type = Str(p, "type");
                    if (string.IsNullOrEmpty(pos)) return Answer(1, "缺少pos");
                    switch (type)
                    {
                        case "ad":
                            dayAds++;
                            adCredit[pos] = adCredit.GetValueOrDefault(pos) + 1;
                            break;
                        case "adset":
                        case "special":
                        case "share":
                            taskCount[pos] = taskCount.GetValueOrDefault(pos) + 1;
                            break;
                        default:
                            return Answer(1, "未知类型");
                    }
                    return Answer(0, "ok", new JsonObject { ["pos"] = pos, ["type"] = type });
                }
            case "pay/list":
                return Answer(0, "ok", PayList());
            case "pay/start":
                return PayStart(Int(p, "id"), loggedIn);
            case "pay/history":
                {
                    int page = Math.Max(1, Int(p, "page", 1)), size = 10;
                    var rows = new JsonArray();
                    for (int i = history.Count - 1 - (page - 1) * size, n = 0; i >= 0 && n < size; i--, n++)
                    {
                        bool done = Now() - history[i].time >= S("review_seconds");
                        rows.Add(new JsonObject
                        {
                            ["time"] = history[i].time, ["real_fee"] = Yuan(history[i].cents),
                            ["desc"] = done ? "已到账" : "待审核", ["status"] = done ? 3 : 1,
                        });
                    }
                    return Answer(0, "ok", rows);
                }
            case "turntable/run":
                {
                    if (daySpins >= S("spins")) return Answer(1, "抽奖次数不足");
                    daySpins++;
                    int index = (spinSeq++ * 3 + 1) % Prizes.Length;
                    pending["turntable"] = ("turntable", Prizes[index], S("rate"));
                    return Answer(0, "ok", new JsonObject
                    {
                        ["pos"] = "turntable", ["index"] = index, ["play_num"] = S("spins") - daySpins,
                        ["ad"] = new JsonObject { ["reward_text"] = "看视频奖励翻倍", ["reward_type"] = 2 },
                        ["reward"] = new JsonObject { ["diamond"] = Prizes[index] },
                    });
                }
            case "user/visit":
                visits++;
                return Answer(0, "ok", new JsonObject { ["visits"] = visits });
            case "client/version":
                return Answer(0, "ok", new JsonObject { ["version_code"] = 1, ["version_name"] = "1.2", ["force"] = 0 });
            case "tool/openspecial":
                return Answer(0, "ok", new JsonObject { ["open"] = 1 });
            default:
                return Answer(404, "unknown route " + route);
        }
    }

    // cash balance = red-packet cash + remaining diamonds at diamonds_per_yuan, in cents rounded down
    int AmountCents() => cashCents + (int)((long)(totalDiamond - usedDiamond) * 100 / S("diamonds_per_yuan"));

    bool UseCredit(string pos)
    {
        if (pos == null || adCredit.GetValueOrDefault(pos) <= 0) return false;
        adCredit[pos]--;
        return true;
    }

    void RollRedPacket()
    {
        // a red stage passed without claiming moves on to the next one; stage - 1 == redNext is due
        while (redType > 0 && redNext < stage - 1) redNext += S("red_every");
    }

    JsonObject UserGame()
    {
        RollRedPacket();
        return new JsonObject
        {
            ["stage"] = stage, ["total_diamond"] = totalDiamond, ["used_diamond"] = usedDiamond,
            ["amount"] = Yuan(AmountCents()), ["help_count"] = helpCount, ["ad_count"] = dayAds,
            ["red_packet"] = new JsonObject
            {
                ["next_stage"] = redNext, ["type"] = redType,
                ["reward_count"] = redType == 1 ? S("red_newbie_diamond") : S("red_video_diamond"), ["reward_times"] = redTimes,
            },
        };
    }

    JsonObject RedPacket()
    {
        RollRedPacket();
        if (redType == 0 || stage - 1 < redNext) return Answer(1, "红包未解锁");
        if (redType == 2 && !UseCredit("red_packet")) return Answer(1, "请先观看视频");
        int cents = redType == 1 ? S("red_newbie_cents") : S("red_video_cents");
        int diamond = redType == 1 ? S("red_newbie_diamond") : S("red_video_diamond");
        cashCents += cents;
        totalDiamond += diamond;
        redTimes++;
        redType = 2;
        while (redNext <= stage - 1) redNext += S("red_every");
        return Answer(0, "ok", new JsonObject
        {
            ["my"] = new JsonObject { ["amount"] = Yuan(AmountCents()) },
            ["reward"] = new JsonObject { ["diamond"] = diamond, ["amount"] = Yuan(cents) },
        });
    }

    // ---- levels: src/Bundles/data/levelData.txt, header "id name res_name res_path suction" ----
    List<string[]> Levels()
    {
        var rows = new List<string[]>();
        string file = bundles == null ? null : Path.Combine(bundles, "data", "levelData.txt");
        if (file == null || !File.Exists(file)) return rows;
        string[] lines = File.ReadAllText(file).Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] c = lines[i].TrimEnd('\r').Split('\t');
            if (c.Length >= 5) rows.Add(c);
        }
        return rows;
    }

    JsonObject StageList(int start)
    {
        var levels = Levels();
        if (levels.Count == 0) return Answer(1, "关卡表缺失");
        var stages = new JsonArray();
        for (int k = Math.Max(1, start); k < Math.Max(1, start) + S("batch"); k++)
        {
            // stage k takes the table's row (k-1) mod count; its id is k
            string[] r = levels[(k - 1) % levels.Count];
            stages.Add(new JsonObject
            {
                ["id"] = k, ["name"] = r[1], ["res_name"] = r[2], ["res_path"] = r[3], ["suction"] = int.Parse(r[4]),
            });
        }
        return Answer(0, "ok", new JsonObject { ["res_url"] = resUrl, ["stages"] = stages });
    }

    JsonObject StageSuccess(int id)
    {
        if (id < 1 || id > stage) return Answer(1, "关卡未解锁");
        int rateLeft = Math.Max(0, S("rate_count") - dayRates);
        string key = "stage-" + id + "-" + (++keySeq);
        int status, diamond = 0;
        if (id < stage) status = 1;                                   // already won: nothing more
        else
        {
            stage++;
            payTicket++;
            dayLevels++;
            RollRedPacket();
            if (dayRewarded >= S("daily_stage_rewards")) status = 1;  // today's limit reached
            else
            {
                dayRewarded++;
                diamond = S("stage_diamond");
                status = rateLeft > 0 ? 0 : 2;
                pending[key] = ("stage_success", diamond, S("rate"));
            }
        }
        return Answer(0, "ok", new JsonObject
        {
            ["reward_key"] = key, ["pos"] = "stage_success", ["status"] = status, ["rate"] = S("rate"),
            ["rate_count"] = rateLeft, ["reward"] = new JsonObject { ["diamond"] = diamond },
        });
    }

    // status of a sign-in day ("sign_N") or a task: 0 not done, 1 claimable, 2 received; -1 unknown
    int Status(string pos, out int diamond, out int rewardType)
    {
        diamond = 0;
        rewardType = 2;
        if (pos == null) return -1;
        if (pos.StartsWith("sign_") && int.TryParse(pos.Substring(5), out int d) && d >= 1 && d <= S("sign_days"))
        {
            diamond = 50 * d;
            if (d <= signedDays) return 2;
            return d == signedDays + 1 && lastSign != day ? 1 : 0;
        }
        foreach (var t in Tasks)
            if (t.pos == pos)
            {
                diamond = t.diamond;
                rewardType = t.rewardType;
                if (received.Contains(pos)) return 2;
                return Count(t.pos, t.action) >= t.target ? 1 : 0;
            }
        return -1;
    }

    int Count(string pos, string action) => action switch
    {
        "guess" => dayLevels,
        "watch_ad" => dayAds,
        "cash" => dayPays,
        _ => taskCount.GetValueOrDefault(pos),
    };

    JsonObject TaskList()
    {
        var signs = new JsonArray();
        for (int d = 1; d <= S("sign_days"); d++)
        {
            int st = Status("sign_" + d, out int diamond, out _);
            signs.Add(new JsonObject { ["pos"] = "sign_" + d, ["status"] = st, ["reward"] = new JsonObject { ["diamond"] = diamond } });
        }
        var tasks = new JsonArray();
        foreach (var t in Tasks)
        {
            int st = Status(t.pos, out int diamond, out _);
            tasks.Add(new JsonObject
            {
                ["pos"] = t.pos, ["remark"] = t.remark, ["count"] = Math.Min(Count(t.pos, t.action), t.target), ["status"] = st,
                ["tips"] = t.action == "special" && st != 0 ? "今日已完成" : "",
                ["reward"] = new JsonObject { ["diamond"] = diamond },
                ["config"] = new JsonObject
                {
                    ["action_type"] = t.type, ["action"] = t.action, ["count"] = t.target, ["icon"] = t.action,
                    ["button"] = new JsonArray("去完成", "领取", "已领取"),
                },
            });
        }
        return new JsonObject { ["sign_list"] = signs, ["task_list"] = tasks };
    }

    JsonObject Reward(bool video, string pos, string key)
    {
        if (string.IsNullOrEmpty(pos)) return Answer(1, "缺少pos");
        if (video && adCredit.GetValueOrDefault(pos) <= 0) return Answer(1, "请先观看视频");
        int diamond, rate = 1;
        string slot = key ?? (pos == "turntable" ? "turntable" : null);
        if (slot != null)
        {
            // a level's reward (reward_key from stage/success) or the wheel's prize
            if (!pending.TryGetValue(slot, out var pr) || pr.pos != pos) return Answer(1, "奖励已领取");
            pending.Remove(slot);
            diamond = pr.diamond;
            if (video)
            {
                rate = pr.rate;
                if (pos == "stage_success") dayRates++;
            }
        }
        else
        {
            if (Status(pos, out diamond, out _) != 1) return Answer(1, "没有可领取的奖励");
            if (video) rate = S("rate");
            if (pos.StartsWith("sign_")) { signedDays++; lastSign = day; }
            else received.Add(pos);
        }
        if (video) UseCredit(pos);
        diamond *= rate;
        totalDiamond += diamond;
        return Answer(0, "ok", new JsonObject { ["pos"] = pos, ["rate"] = rate, ["reward"] = new JsonObject { ["diamond"] = diamond } });
    }

    int ItemTimes((int id, int cents, int ticket, int times, int weigh, string mode) it) =>
        it.times < 0 ? -1 : Math.Max(0, (it.mode == "order" ? S("order_times") : it.times) - payUsed.GetValueOrDefault(it.id));

    JsonObject PayList()
    {
        var ordered = new JsonArray();
        var opened = new JsonArray();
        foreach (var it in Items)
        {
            (it.mode == "order" ? ordered : opened).Add(new JsonObject
            {
                ["id"] = it.id, ["diamond"] = it.cents * S("diamonds_per_yuan") / 100, ["amount"] = Yuan(it.cents),
                ["rate"] = S("diamonds_per_yuan"), ["pay_ticket"] = it.ticket, ["times"] = ItemTimes(it), ["weigh"] = it.weigh,
                ["mode"] = it.mode, ["desc"] = it.mode == "order" ? "新人专享" : "常规提现",
            });
        }
        return new JsonObject
        {
            ["my"] = new JsonObject
            {
                ["pay_ticket"] = payTicket, ["amount"] = Yuan(AmountCents()), ["total_diamond"] = totalDiamond, ["used_diamond"] = usedDiamond,
            },
            ["pay"] = new JsonObject
            {
                ["ordered_title"] = "新人专享", ["opened_title"] = "常规提现",
                ["pay_ticket_help"] = "每闯过一关得1张提现券，提现时按金额消耗提现券",
                ["pay_ticket_not_enough"] = "提现券不足，还差{count}张", ["please_pay_in_order"] = "请先提现{amount}元",
                ["times_used_up"] = "提现次数已用完", ["cash_not_enough"] = "余额不足",
                ["desc"] = "1.钻石按" + S("diamonds_per_yuan") + "钻石=1元折算\\n2.提现申请提交后1个工作日内到账",
                ["max_pay_ticket_tip"] = "", ["ordered"] = ordered, ["opened"] = opened,
            },
        };
    }

    JsonObject PayStart(int id, bool loggedIn)
    {
        if (!loggedIn) return Answer(20513, "请先登录");
        int at = Array.FindIndex(Items, i => i.id == id);
        if (at < 0) return Answer(2, "提现选项不存在");
        var it = Items[at];
        if (ItemTimes(it) == 0) return Answer(2, "提现次数已用完");
        if (it.mode == "order")
            foreach (var o in Items)
                if (o.mode == "order" && o.weigh < it.weigh && ItemTimes(o) > 0) return Answer(2, "请先提现" + Yuan(o.cents) + "元");
        if (payTicket < it.ticket) return Answer(2, "提现券不足，还差" + (it.ticket - payTicket) + "张");
        if (AmountCents() < it.cents) return Answer(1, "余额不足");
        // cash from red packets first, the rest in diamonds
        int fromCash = Math.Min(cashCents, it.cents), rest = it.cents - fromCash;
        cashCents -= fromCash;
        usedDiamond += (int)(((long)rest * S("diamonds_per_yuan") + 99) / 100);
        payTicket -= it.ticket;
        payUsed[it.id] = payUsed.GetValueOrDefault(it.id) + 1;
        dayPays++;
        history.Add((Now(), it.cents));
        return Answer(0, "提现申请已提交，请等待审核", new JsonObject { ["id"] = id, ["amount"] = Yuan(it.cents) });
    }
}
