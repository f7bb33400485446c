// Stand-in for the game's server, which cannot be had: a plain HTTP program on loopback that answers
// the form-encoded POSTs the game sends through Postrequests.Post. It is seeded from seed.json beside it
// (stages and songs, creatures, presents, serial codes, other players' ranking rows, a new player's
// goods) and keeps every player's state in memory while it runs, and in STATE_FILE when one is given
// (read at the start, written after each request), so that a restart keeps the players.
// Usage: dotnet run --project stubs/GameServer -- PORT [STATE_FILE]   (PORT 0 picks a free port; the port is printed)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

static class Program
{
    static void Main(string[] args)
    {
        var server = new GameServer(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject());
        string state = args.Length > 1 ? args[1] : null;
        if (state != null && File.Exists(state)) server.Load(File.ReadAllText(state));
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
        var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        while (true)
        {
            var ctx = listener.GetContext();
            string path = ctx.Request.RawUrl ?? "/";
            if (path.IndexOf('?') >= 0) path = path.Substring(0, path.IndexOf('?'));
            while (path.Contains("//")) path = path.Replace("//", "/");
            path = path.TrimEnd('/');
            int status = 200;
            string text;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var h = ctx.Request.Headers;
                JsonObject reply = server.Handle(path, Form(body), h["user_id"] ?? "", h["common_key"] ?? "", h["device_token"] ?? "");
                if (state != null) File.WriteAllText(state, server.Save());
                if (reply == null) { status = 404; text = "{\"result\":1,\"message\":\"not found\"}"; }
                else text = reply.ToJsonString(options);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                status = 500;
                text = "{\"result\":1,\"message\":\"server error\"}";
            }
            Console.WriteLine(status + " " + path);
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e) { Console.Error.WriteLine(e.Message); }
        }
    }

    static Dictionary<string, string> Form(string body)
    {
        var form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int i = pair.IndexOf('=');
            string key = i < 0 ? pair : pair.Substring(0, i), value = i < 0 ? "" : pair.Substring(i + 1);
            form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
        }
        return form;
    }
}

class Mon { public string Id, Num, Protect = "0", Reg; public int Level = 1, Exp; }

class Recipe { public string Id, Num, Protect = "0", Reg; }

class User
{
    public string Id, Key, Code, Device, Name = "", LastLogin = "0", BonusDay = "", Partner = "";
    public int Rank, Exp, Money, Stone, Piece, BoxLimit, Stamina, MaxStamina, NextPresent, NextMon, NextRecipe;
    public DateTime StaminaAt = DateTime.Now;
    public DateTime? Inactive;
    public bool Tutorial;
    public int[] Plays = new int[3];
    public Dictionary<string, Mon> Mons = new Dictionary<string, Mon>();
    public Dictionary<string, Recipe> Recipes = new Dictionary<string, Recipe>();
    public List<JsonObject> Presents = new List<JsonObject>();
    public HashSet<string> Bought = new HashSet<string>(), Serials = new HashSet<string>(), Met = new HashSet<string>(), Got = new HashSet<string>();
    public Dictionary<string, int[]> Best = new Dictionary<string, int[]>(), Clear = new Dictionary<string, int[]>(), ClearNormal = new Dictionary<string, int[]>();
    public Dictionary<string, int> Enemy = new Dictionary<string, int>();
    public Dictionary<string, string> Links = new Dictionary<string, string>();
}

class GameServer
{
    const int StaminaSeconds = 300;
    static readonly string[] Difficulties = { "normal", "hard", "expert" };
    static readonly int[] StoryRanks = { 1, 6, 11, 16, 21, 26, 31, 36, 41, 46, 51, 56, 62 };

    readonly JsonObject seed;
    readonly Dictionary<string, User> users = new Dictionary<string, User>();
    readonly HashSet<string> receipts = new HashSet<string>();
    readonly Dictionary<string, Func<User, Dictionary<string, string>, JsonObject>> routes;
    readonly Random random = new Random();
    int nextUser = 1000;

    // The players as JSON, for the state file that keeps them across restarts.
    static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
    public string Save() { return JsonSerializer.Serialize(users, fields); }
    public void Load(string text)
    {
        foreach (var u in JsonSerializer.Deserialize<Dictionary<string, User>>(text, fields).Values) { users[u.Id] = u; nextUser = Math.Max(nextUser, int.Parse(u.Id)); }
    }

    public GameServer(JsonObject seed)
    {
        this.seed = seed;
        routes = new Dictionary<string, Func<User, Dictionary<string, string>, JsonObject>>
        {
            ["/user/name/change"] = NameChange,
            ["/user/login/bonus"] = LoginBonus,
            ["/user/time/active"] = TimeActive,
            ["/user/time/inactive"] = (u, f) => { u.Inactive = DateTime.Now; return Ok(new JsonObject { ["timestamp"] = 0 }); },
            ["/user/stone/used"] = StoneUsed,
            ["/user/purchase/stage"] = BuyStage,
            ["/user/purchase/verify_receipt"] = VerifyReceipt,
            ["/user/present/index"] = (u, f) => Ok(new JsonObject { ["present_list"] = PresentList(u), ["message"] = u.Presents.Count == 0 ? "プレゼントはありません" : "プレゼントが" + u.Presents.Count + "件あります" }),
            ["/user/present/receive"] = ReceivePresent,
            ["/user/serial/index"] = Serial,
            ["/user/profile/link"] = ProfileLink,
            ["/user/achievement/index"] = Achievement,
            ["/music/select/index"] = (u, f) => Ok(new JsonObject { ["stage"] = new JsonArray(seed["stages"].AsArray().Select(s => (JsonNode)StageInfo(u, s)).ToArray()) }),
            ["/music/select/lanking"] = Ranking,
            ["/music/result/normal"] = (u, f) => Result(u, f, false),
            ["/music/result/tune"] = (u, f) => Result(u, f, true),
            ["/myotogami/mylist/index"] = (u, f) => Ok(new JsonObject { ["mylist"] = new JsonArray(u.Mons.Values.Select(m => (JsonNode)ListInfo(m)).ToArray()) }),
            ["/myotogami/detail/index"] = (u, f) => Owned(u, f, "monster_id", m => Ok(new JsonObject { ["otogami_info"] = Detail(m) })),
            ["/myotogami/detail/protect"] = (u, f) => Owned(u, f, "monster_id", m => { m.Protect = Get(f, "protect") == "2" ? "2" : "0"; return Ok(new JsonObject { ["protect"] = m.Protect }); }),
            ["/myotogami/detail/release"] = Release,
            ["/myotogami/detail/partner"] = (u, f) => Owned(u, f, "monster_id", m => { u.Partner = m.Id; return Ok(new JsonObject { ["partner_id"] = int.Parse(m.Id) }); }),
            ["/myotogami/synthesis/estimation"] = (u, f) => Synthesis(u, f, false),
            ["/myotogami/synthesis/index"] = (u, f) => Synthesis(u, f, true),
            ["/myotogami/album/index"] = Album,
            ["/myrecipe/tutorial/index"] = Tutorial,
            ["/myrecipe/mylist/index"] = (u, f) => Ok(new JsonObject { ["myrecipe"] = new JsonArray(u.Recipes.Values.Select(r => (JsonNode)RecipeInfo(r)).ToArray()), ["box_limit"] = u.BoxLimit }),
            ["/myrecipe/mylist/used"] = UseRecipe,
            ["/myrecipe/mylist/release"] = SellRecipe,
            ["/myrecipe/mylist/protect"] = (u, f) => OwnedRecipe(u, f, "recipe_id", r => { r.Protect = Get(f, "protect") == "2" ? "2" : "0"; return Ok(new JsonObject { ["protect"] = r.Protect }); }),
            ["/myrecipe/mylist/get"] = (u, f) => OwnedRecipe(u, f, "score_id", r => Ok(new JsonObject { ["otogami_info"] = Detail(new Mon { Num = r.Num }) })),
        };
    }

    // One request: regist and login stand alone, every other path needs the user_id and common_key headers.
    public JsonObject Handle(string path, Dictionary<string, string> f, string userId, string key, string device)
    {
        if (path == "/user/regist") return Regist(f.TryGetValue("device_token", out var d) ? d : device);
        if (path == "/user/login")
        {
            if (!users.TryGetValue(f.TryGetValue("user_id", out var id) ? id : userId, out var player) || player.Key != (f.TryGetValue("common_key", out var k) ? k : key))
                return Fail("アカウント情報が見つかりません。");
            return Ok(new JsonObject { ["user_info"] = UserInfo(player) });
        }
        if (!routes.TryGetValue(path, out var route)) return null;
        if (!users.TryGetValue(userId, out var u) || u.Key != key) return Fail("ユーザー情報を確認できませんでした。");
        return route(u, f);
    }

    // ---- user ----
    JsonObject Regist(string device)
    {
        var np = seed["new_player"];
        var u = new User
        {
            Id = (++nextUser).ToString(), Code = random.Next(100000000, 1000000000).ToString(), Device = device,
            Key = new string(Enumerable.Range(0, 16).Select(i => "abcdefghijklmnopqrstuvwxyz0123456789"[random.Next(36)]).ToArray()),
            Rank = (int)np["rank"], Money = (int)np["money"], Stone = (int)np["stone"], Piece = (int)np["piece"],
            BoxLimit = (int)np["box_limit"], MaxStamina = (int)np["max_stamina"], Stamina = (int)np["max_stamina"],
        };
        foreach (var r in np["recipes"].AsArray()) AddRecipe(u, (string)r);
        foreach (var p in seed["presents"].AsArray()) AddPresent(u, p);
        users[u.Id] = u;
        return Ok(new JsonObject { ["user_info"] = UserInfo(u) });
    }

    JsonObject UserInfo(User u)
    {
        RecoverStamina(u);
        u.Mons.TryGetValue(u.Partner, out var partner);
        return new JsonObject
        {
            ["user_id"] = u.Id, ["user_name"] = u.Name, ["user_code"] = u.Code, ["common_key"] = u.Key, ["lastlogin"] = u.LastLogin,
            ["rank"] = u.Rank, ["experience"] = u.Exp, ["max_experience"] = RankNeed(u.Rank), ["money"] = u.Money, ["stone"] = u.Stone,
            ["piece"] = u.Piece, ["box_limit"] = u.BoxLimit, ["stamina"] = u.Stamina, ["max_stamina"] = u.MaxStamina,
            ["partner_id"] = partner == null ? 0 : int.Parse(partner.Id), ["partner_monster_number"] = partner == null ? "" : partner.Num,
        };
    }

    JsonObject NameChange(User u, Dictionary<string, string> f)
    {
        string name = Get(f, "user_name").Trim();
        if (name == "") return Fail("名前を入力してください。");
        u.Name = name;
        return Ok(new JsonObject { ["user_info"] = UserInfo(u) });
    }

    JsonObject LoginBonus(User u, Dictionary<string, string> f)
    {
        var list = new JsonArray();
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (u.BonusDay != today)
        {
            u.BonusDay = today;
            foreach (var b in seed["login_bonus"].AsArray())
            {
                int type = (int)b["item_type"];
                Give(u, type == 1 ? "0" : type == 2 ? "1" : "3", (int)b["item_num"]);
                list.Add(b.DeepClone());
            }
        }
        return Ok(new JsonObject { ["bonus_list"] = list, ["user_info"] = UserInfo(u) });
    }

    // The game spends stamina on its own side, so the server only refills it and counts recovery by time.
    void RecoverStamina(User u)
    {
        int n = (int)((DateTime.Now - u.StaminaAt).TotalSeconds / StaminaSeconds);
        if (u.Stamina >= u.MaxStamina) u.StaminaAt = DateTime.Now;
        else if (n > 0) { u.Stamina = Math.Min(u.MaxStamina, u.Stamina + n); u.StaminaAt = u.StaminaAt.AddSeconds(n * StaminaSeconds); }
    }

    // Seconds since the last inactive that no active has answered yet, so a pause is counted once.
    JsonObject TimeActive(User u, Dictionary<string, string> f)
    {
        int seconds = u.Inactive == null ? 0 : (int)(DateTime.Now - u.Inactive.Value).TotalSeconds;
        u.Inactive = null;
        return Ok(new JsonObject { ["timestamp"] = seconds });
    }

    JsonObject StoneUsed(User u, Dictionary<string, string> f)
    {
        if (u.Stone < 1) return Fail("オトダマが足りません。");
        u.Stone--;
        u.Stamina = u.MaxStamina;
        u.StaminaAt = DateTime.Now;
        return Ok(new JsonObject { ["message"] = "オトダマを1個使ってスタミナを全回復しました。", ["stone"] = u.Stone, ["stamina"] = u.Stamina });
    }

    JsonObject BuyStage(User u, Dictionary<string, string> f)
    {
        var stage = seed["stages"].AsArray().FirstOrDefault(s => (string)s["stage_id"] == Get(f, "stage_id"));
        if (stage == null) return Fail("ステージが見つかりません。");
        if (StageOpen(u, stage)) return Fail("このステージは解放済みです。");
        if (u.Stone < (int)stage["price"]) return Fail("オトダマが足りません。");
        u.Stone -= (int)stage["price"];
        u.Bought.Add((string)stage["stage_id"]);
        return Ok(new JsonObject { ["stage_id"] = (string)stage["stage_id"], ["stone"] = u.Stone });
    }

    // A receipt is accepted once, for the seed's product whose id it names.
    JsonObject VerifyReceipt(User u, Dictionary<string, string> f)
    {
        string text;
        try { text = Encoding.UTF8.GetString(Convert.FromBase64String(Get(f, "receipt"))); } catch (FormatException) { text = ""; }
        if (text == "") return Fail("レシートを確認できませんでした。");
        if (receipts.Contains(text)) return Fail("このレシートは処理済みです。");
        var product = seed["products"].AsObject().Where(p => text.Contains(p.Key)).OrderByDescending(p => p.Key.Length).FirstOrDefault();
        if (product.Key == null) return Fail("購入した商品を確認できませんでした。");
        receipts.Add(text);
        u.Stone += (int)product.Value;
        return Ok(new JsonObject { ["product_id"] = product.Key, ["stone"] = u.Stone });
    }

    // Present item types as the gift box reads them: 0 stone, 1 money, 2 experience, 3 piece.
    void Give(User u, string type, int n)
    {
        if (type == "0") u.Stone += n;
        else if (type == "1") u.Money += n;
        else if (type == "2") AddRankExp(u, n);
        else if (type == "3") u.Piece += n;
    }

    void AddPresent(User u, JsonNode item)
    {
        var p = item.DeepClone().AsObject();
        p["present_id"] = (++u.NextPresent).ToString();
        u.Presents.Add(p);
    }

    JsonArray PresentList(User u) => new JsonArray(u.Presents.Select(p => p.DeepClone()).ToArray());

    JsonObject ReceivePresent(User u, Dictionary<string, string> f)
    {
        var p = u.Presents.FirstOrDefault(x => (string)x["present_id"] == Get(f, "present_id"));
        if (p == null) return Fail("このプレゼントは受け取り済みです。");
        u.Presents.Remove(p);
        Give(u, (string)p["item_type"], int.Parse((string)p["stock"]));
        return Ok(new JsonObject { ["present_list"] = PresentList(u), ["message"] = (string)p["item_name"] + "を受け取りました。" });
    }

    JsonObject Serial(User u, Dictionary<string, string> f)
    {
        string code = Get(f, "code").Trim();
        var items = seed["serials"][code];
        if (items == null) return Fail("シリアルコードが正しくありません。");
        if (!u.Serials.Add(code)) return Fail("このシリアルコードは入力済みです。");
        foreach (var item in items.AsArray()) AddPresent(u, item);
        return Ok(new JsonObject { ["message"] = string.Join("、", items.AsArray().Select(i => (string)i["item_name"] + "×" + (string)i["stock"])) + "をプレゼントボックスに送りました。" });
    }

    JsonObject ProfileLink(User u, Dictionary<string, string> f)
    {
        if (Get(f, "access_token") == "" || Get(f, "account_type") == "") return Fail("アカウントの連携に失敗しました。");
        u.Links[Get(f, "account_type")] = Get(f, "access_token");
        u.LastLogin = Get(f, "account_type");   // lastlogin: "0" while nothing is linked, else the type linked last
        return Ok(new JsonObject { ["account_type"] = Get(f, "account_type") });
    }

    JsonObject Achievement(User u, Dictionary<string, string> f)
    {
        var score = new int[3];
        foreach (var b in u.Best.Values) for (int d = 0; d < 3; d++) score[d] += b[d];
        int stages = seed["stages"].AsArray().Count(s => Cleared(u, (string)s["music"].AsArray().Last()["music_id"]));
        return Ok(new JsonObject
        {
            ["achievement"] = new JsonObject
            {
                ["Play_count"] = new JsonArray(u.Plays.Select(n => (JsonNode)n).ToArray()), ["Score_num"] = new JsonArray(score.Select(n => (JsonNode)n).ToArray()),
                ["User_rank"] = u.Rank, ["Clear_stage"] = stages.ToString(), ["Open_Story"] = StoryRanks.Count(r => u.Rank >= r),
            }
        });
    }

    // Player rank: each rank needs 100 x rank experience; a rank up raises max stamina by one and refills it.
    static int RankNeed(int rank) => 100 * rank;

    int AddRankExp(User u, int gain)
    {
        int up = 0;
        u.Exp += gain;
        while (u.Rank < 99 && u.Exp >= RankNeed(u.Rank)) { u.Exp -= RankNeed(u.Rank); u.Rank++; up++; }
        if (up > 0) { u.MaxStamina += up; u.Stamina = u.MaxStamina; }
        return up;
    }

    // ---- music ----
    bool StageOpen(User u, JsonNode stage) => (int)stage["price"] == 0 || u.Bought.Contains((string)stage["stage_id"]);

    JsonNode Song(string id) => seed["stages"].AsArray().SelectMany(s => s["music"].AsArray()).FirstOrDefault(m => (string)m["music_id"] == id);

    static int[] Flags(Dictionary<string, int[]> map, string id) => map.TryGetValue(id, out var a) ? a : (map[id] = new int[3]);

    bool Cleared(User u, string id) => Flags(u.Clear, id).Concat(Flags(u.ClearNormal, id)).Any(c => c != 0);

    string EnemyOf(User u, JsonNode song)
    {
        var list = song["enemies"].AsArray();
        u.Enemy.TryGetValue((string)song["music_id"], out int i);
        return (string)list[Math.Min(i, list.Count - 1)];
    }

    JsonObject StageInfo(User u, JsonNode s) => new JsonObject
    {
        ["stage_id"] = (string)s["stage_id"], ["stage_name"] = (string)s["stage_name"], ["purchase"] = StageOpen(u, s) ? "1" : "0",
        ["price"] = ((int)s["price"]).ToString(), ["music"] = new JsonArray(s["music"].AsArray().Select(m => (JsonNode)SongInfo(u, m)).ToArray()),
    };

    // Every value is a string: the song index reads some through (string) casts and new_enemy reads all that way.
    JsonObject SongInfo(User u, JsonNode m)
    {
        string id = (string)m["music_id"], enemy = EnemyOf(u, m);
        var o = new JsonObject
        {
            ["music_id"] = id, ["game_title"] = (string)m["game_title"], ["music_title"] = (string)m["music_title"], ["composer"] = (string)m["composer"],
        };
        for (int d = 0; d < 3; d++)
            o[Difficulties[d]] = new JsonObject
            {
                ["score"] = Flags(u.Best, id)[d].ToString(), ["difficulty"] = ((int)m["difficulty"][d]).ToString(),
                ["clear"] = Flags(u.Clear, id)[d].ToString(), ["clear_normal"] = Flags(u.ClearNormal, id)[d].ToString(),
                ["mission_group"] = ((int)m["mission"][d][0]).ToString(), ["mission_value"] = ((int)m["mission"][d][1]).ToString(),
            };
        o["enemy_info"] = new JsonObject
        {
            ["monster_number"] = enemy, ["monster_name"] = (string)Monster(enemy)["name"], ["monster_rarity"] = ((int)Monster(enemy)["rank"]).ToString(),
            ["encount"] = u.Got.Contains(enemy) ? "1" : "0",
        };
        return o;
    }

    JsonObject Ranking(User u, Dictionary<string, string> f)
    {
        string id = Get(f, "music_id");
        int d = Math.Clamp(Int(f, "difficulty"), 0, 2);
        var rows = new List<(int score, JsonObject row)>();
        foreach (var r in seed["ranking"].AsArray())
        {
            var scores = r["scores"][id];
            if (scores != null && (int)scores[d] > 0)
                rows.Add(((int)scores[d], Row((string)r["user_id"], (string)r["user_name"], (int)scores[d], (string)r["rank"], (string)r["partner"], (string)r["rarity"])));
        }
        foreach (var p in users.Values)
        {
            if (!p.Best.TryGetValue(id, out var best) || best[d] == 0) continue;
            p.Mons.TryGetValue(p.Partner, out var pm);
            rows.Add((best[d], Row(p.Id, p.Name, best[d], p.Rank.ToString(), pm == null ? "" : pm.Num, pm == null ? "0" : ((int)Monster(pm.Num)["rank"]).ToString())));
        }
        return Ok(new JsonObject { ["lanking"] = new JsonArray(rows.OrderByDescending(r => r.score).Take(50).Select(r => (JsonNode)r.row).ToArray()) });
    }

    static JsonObject Row(string id, string name, int score, string rank, string partner, string rarity) => new JsonObject
    {
        ["user_id"] = id, ["user_name"] = name, ["score"] = score.ToString(), ["rank"] = rank, ["partner_otogami_number"] = partner, ["rarity"] = rarity,
    };

    // A play's reward: experience 10 x (difficulty + 1) + score / 20000, money 50 x (difficulty + 1) + score / 10000,
    // in tune mode difficulty + 1 pieces; the partner gets the same experience; a capture gives the enemy's recipe.
    JsonObject Result(User u, Dictionary<string, string> f, bool tune)
    {
        string id = Get(f, "music_id");
        var song = Song(id);
        if (song == null) return Fail("楽曲が見つかりません。");
        int d = Math.Clamp(Int(f, "rank"), 0, 2), score = Math.Max(0, Int(f, "score"));
        var best = Flags(u.Best, id);
        best[d] = Math.Max(best[d], score);
        Flags(tune ? u.Clear : u.ClearNormal, id)[d] = 1;
        u.Plays[d]++;
        int exp = 10 * (d + 1) + score / 20000, money = 50 * (d + 1) + score / 10000, piece = tune ? d + 1 : 0;
        int life = AddRankExp(u, exp);
        u.Money += money;
        u.Piece += piece;
        var o = new JsonObject
        {
            ["reward"] = new JsonObject
            {
                ["rank"] = u.Rank.ToString(), ["money"] = money.ToString(), ["get_experience"] = exp.ToString(), ["experience"] = u.Exp.ToString(),
                ["experience_next"] = RankNeed(u.Rank).ToString(), ["life"] = life.ToString(), ["high_score"] = best[d].ToString(), ["otogami_piece"] = piece.ToString(),
            }
        };
        if (u.Mons.TryGetValue(Get(f, "monster_id"), out var partner))
        {
            int level = partner.Level;
            AddMonExp(partner, exp);
            o["partner_info"] = new JsonObject
            {
                ["get_experience"] = exp.ToString(), ["experience"] = partner.Exp.ToString(), ["next_experience"] = Need(partner.Level).ToString(),
                ["level"] = partner.Level.ToString(), ["level_delta"] = (partner.Level - level).ToString(),
            };
        }
        if (!tune) return Ok(o);
        string enemy = EnemyOf(u, song);
        u.Met.Add(enemy);
        if (Get(f, "capture") != "1") return Ok(o);
        var recipe = AddRecipe(u, enemy);
        u.Got.Add(enemy);
        o["recipe_info"] = new JsonObject
        {
            ["recipe_id"] = recipe.Id, ["monster_number"] = enemy, ["rank"] = ((int)Monster(enemy)["rank"]).ToString(), ["cost"] = ((int)Monster(enemy)["cost"]).ToString(),
        };
        u.Enemy.TryGetValue(id, out int next);
        if (next + 1 < song["enemies"].AsArray().Count)
        {
            u.Enemy[id] = next + 1;
            o["new_enemy"] = SongInfo(u, song);
        }
        return Ok(o);
    }

    // ---- creatures ----
    JsonObject Monster(string number) => seed["monsters"][number]?.AsObject();

    // A level L needs 100 x L experience; stats grow a tenth of their base per level.
    static int Need(int level) => 100 * level;

    static string Stat(JsonObject s, string name, int level) => ((int)s[name] * (9 + level) / 10).ToString();

    void AddMonExp(Mon m, int gain)
    {
        int max = (int)Monster(m.Num)["maxLv"];
        m.Exp += gain;
        while (m.Level < max && m.Exp >= Need(m.Level)) { m.Exp -= Need(m.Level); m.Level++; }
        if (m.Level >= max) m.Exp = 0;
    }

    Mon AddMon(User u, string number)
    {
        var m = new Mon { Id = (++u.NextMon).ToString(), Num = number, Reg = Now() };
        u.Mons[m.Id] = m;
        u.Got.Add(number);
        return m;
    }

    Recipe AddRecipe(User u, string number)
    {
        var r = new Recipe { Id = (++u.NextRecipe).ToString(), Num = number, Reg = Now() };
        u.Recipes[r.Id] = r;
        return r;
    }

    JsonObject Detail(Mon m)
    {
        var s = Monster(m.Num);
        bool top = m.Level >= (int)s["maxLv"];
        return new JsonObject
        {
            ["monster_number"] = m.Num, ["monster_name"] = (string)s["name"], ["monster_type"] = (string)s["type"], ["monster_moid"] = (string)s["moid"],
            ["monster_personal"] = (string)s["personal"], ["rank"] = ((int)s["rank"]).ToString(),
            ["nextExp"] = (top ? 0 : Need(m.Level) - m.Exp).ToString(), ["curExp"] = (top ? Need(m.Level) : m.Exp).ToString(),
            ["attack"] = Stat(s, "attack", m.Level), ["defense"] = Stat(s, "defense", m.Level), ["hp"] = Stat(s, "hp", m.Level),
            ["skill_point"] = ((int)s["skill_point"] + (m.Level - 1) / 10).ToString(), ["flavor"] = (string)s["flavor"], ["protect"] = m.Protect,
            ["maxLv"] = ((int)s["maxLv"]).ToString(), ["curLv"] = m.Level.ToString(),
        };
    }

    JsonObject ListInfo(Mon m)
    {
        var s = Monster(m.Num);
        return new JsonObject
        {
            ["monster_name"] = (string)s["name"], ["monster_id"] = m.Id, ["monster_number"] = m.Num, ["monster_moid"] = (string)s["moid"], ["type"] = (string)s["type"],
            ["rank"] = ((int)s["rank"]).ToString(), ["level"] = m.Level.ToString(), ["attack"] = Stat(s, "attack", m.Level), ["defense"] = Stat(s, "defense", m.Level),
            ["hp"] = Stat(s, "hp", m.Level), ["protect"] = m.Protect, ["regdate"] = m.Reg,
        };
    }

    JsonObject Owned(User u, Dictionary<string, string> f, string field, Func<Mon, JsonObject> then) =>
        u.Mons.TryGetValue(Get(f, field), out var m) ? then(m) : Fail("オトガミが見つかりません。");

    JsonObject Release(User u, Dictionary<string, string> f) => Owned(u, f, "monster_id", m =>
    {
        if (m.Protect == "2") return Fail("守護中のオトガミは逃がせません。");
        if (m.Id == u.Partner) return Fail("パートナーのオトガミは逃がせません。");
        if (u.Mons.Count <= 1) return Fail("最後のオトガミは逃がせません。");
        u.Mons.Remove(m.Id);
        return Ok(new JsonObject { ["monster_id"] = m.Id });
    });

    // Each material gives 50 x (rarity + 1) x its level experience and costs 100 x its level money.
    JsonObject Synthesis(User u, Dictionary<string, string> f, bool run) => Owned(u, f, "target_id", target =>
    {
        var materials = new List<Mon>();
        foreach (string id in Get(f, "resource_id").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct())
        {
            if (!u.Mons.TryGetValue(id, out var m) || m == target) return Fail("素材のオトガミが見つかりません。");
            if (m.Protect == "2" || m.Id == u.Partner) return Fail("守護中またはパートナーのオトガミは素材にできません。");
            materials.Add(m);
        }
        int exp = materials.Sum(m => 50 * ((int)Monster(m.Num)["rank"] + 1) * m.Level), money = materials.Sum(m => 100 * m.Level);
        var after = target;
        if (run)
        {
            if (materials.Count == 0) return Fail("素材を選択してください。");
            if (u.Money < money) return Fail("コインが足りません。");
            u.Money -= money;
            foreach (var m in materials) u.Mons.Remove(m.Id);
        }
        else after = new Mon { Id = target.Id, Num = target.Num, Level = target.Level, Exp = target.Exp, Protect = target.Protect };
        AddMonExp(after, exp);
        return Ok(new JsonObject { ["otogami_status"] = Detail(after), ["exp"] = exp.ToString(), ["money"] = money.ToString() });
    });

    JsonObject Album(User u, Dictionary<string, string> f) => Ok(new JsonObject
    {
        ["encount"] = new JsonArray(seed["monsters"].AsObject().Where(p => u.Met.Contains(p.Key) || u.Got.Contains(p.Key))
            .Select(p => (JsonNode)new JsonObject { ["monster_number"] = p.Key, ["encount"] = u.Got.Contains(p.Key) ? 1 : 0 }).ToArray()),
    });

    JsonObject Tutorial(User u, Dictionary<string, string> f)
    {
        if (Monster(Get(f, "monster_number")) == null) return Fail("オトガミが見つかりません。");
        if (u.Tutorial) return Fail("最初のオトガミは受け取り済みです。");
        u.Tutorial = true;
        return Ok(new JsonObject { ["monster_id"] = AddMon(u, Get(f, "monster_number")).Id });
    }

    // ---- recipes ----
    JsonObject RecipeInfo(Recipe r)
    {
        var s = Monster(r.Num);
        return new JsonObject
        {
            ["recipe_id"] = r.Id, ["monster_number"] = r.Num, ["recipe_name"] = (string)s["name"], ["rank"] = ((int)s["rank"]).ToString(),
            ["cost"] = ((int)s["cost"]).ToString(), ["protect"] = r.Protect, ["regdate"] = r.Reg,
        };
    }

    JsonObject OwnedRecipe(User u, Dictionary<string, string> f, string field, Func<Recipe, JsonObject> then) =>
        u.Recipes.TryGetValue(Get(f, field), out var r) ? then(r) : Fail("楽譜が見つかりません。");

    JsonObject UseRecipe(User u, Dictionary<string, string> f) => OwnedRecipe(u, f, "recipe_id", r =>
    {
        int cost = (int)Monster(r.Num)["cost"];
        if (u.Piece < cost) return Fail("楽譜のかけらが足りません。");
        u.Piece -= cost;
        u.Recipes.Remove(r.Id);
        return Ok(new JsonObject { ["monster_id"] = AddMon(u, r.Num).Id, ["piece"] = u.Piece });
    });

    // A sold recipe brings 100 x (rarity + 1) money.
    JsonObject SellRecipe(User u, Dictionary<string, string> f) => OwnedRecipe(u, f, "recipe_id", r =>
    {
        if (r.Protect == "2") return Fail("保護中の楽譜は売却できません。");
        int money = 100 * ((int)Monster(r.Num)["rank"] + 1);
        u.Money += money;
        u.Recipes.Remove(r.Id);
        return Ok(new JsonObject { ["money"] = money.ToString() });
    });

    // ---- helpers ----
    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    static string Get(Dictionary<string, string> f, string key) => f.TryGetValue(key, out var v) ? v : "";

    static int Int(Dictionary<string, string> f, string key) => int.TryParse(Get(f, key), out int n) ? n : 0;

    static JsonObject Ok(JsonObject o)
    {
        var reply = new JsonObject { ["result"] = 0 };
        foreach (var p in o.ToList()) { o.Remove(p.Key); reply[p.Key] = p.Value; }
        return reply;
    }

    static JsonObject Fail(string message) => new JsonObject { ["result"] = 1, ["message"] = message };
}
