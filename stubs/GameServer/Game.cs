// Stand-in for the game server's rules: users by device id or uid, sessions, saves, the daily bonus, friends, gifts, level progress,
// special events, custom prices, statistics, level updates and patches; all in memory, the events, prices, patches and level updates
// starting from the JSON files shipped beside the server (events.json, prices.json, patches.json, levels.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        public class User
        {
            public string uid, name, sid, data;
            public DateTime lastLogin = DateTime.Today, lastSeen;
            public int bonusDay;
            public bool blockNotifications;
            public JObject friends = new JObject(), levels = new JObject();
        }

        static readonly (string type, int amount)[] DailyRewards = { ("RUBIES", 1), ("LIFE", 1), ("RUBIES", 2), ("LIFE", 2), ("RUBIES", 3), ("LIFE", 3), ("RUBIES", 5) };

        public readonly Dictionary<string, User> users = new Dictionary<string, User>();
        public readonly List<JObject> gifts = new List<JObject>();
        public readonly List<JToken> statistics = new List<JToken>();
        public readonly JArray events = new JArray(), prices = new JArray(), patches = new JArray();
        public readonly List<string> levels = new List<string>();
        public int statisticLevel;
        readonly Dictionary<string, User> sessions = new Dictionary<string, User>();
        int ids;

        public Server()
        {
            handlers["AuthRequest"] = r => Auth((JObject)r);
            handlers["PingRequest"] = r => Ping(Session(r));
            handlers["SpecialEventRequest"] = r => events;
            handlers["CustomPricesRequest"] = r => prices;
            handlers["UpdateDataRequest"] = r => UpdateData(Session(r), (JObject)r);
            handlers["GetStarsRequest"] = r => Stars(Session(r));
            handlers["LevelWinRequest"] = r => LevelWin(Session(r), (JObject)r);
            handlers["LevelLoseRequest"] = r => Add(statistics, r);
            handlers["StatisticRequest"] = r => Add(statistics, r is JArray a ? new JArray(a.Skip(1)) : r);
            handlers["SyncFriendsRequest"] = r => SyncFriends(Session(r), (JArray)r);
            handlers["GetFriendsRequest"] = r => FriendList(Session(r));
            handlers["FriendInfoRequest"] = r => FriendInfo(Session(r), (string)r["uid"]);
            handlers["SendGiftRequest"] = r => SendGift(Session(r), (JObject)r);
            handlers["LevelConfigPatchRequest"] = r => Patches((int?)r["patchVersion"] ?? 0);
            handlers["levels"] = r => Levels((int?)r["version"] ?? 0);
            events.Merge(Shipped("events.json"));
            prices.Merge(Shipped("prices.json"));
            patches.Merge(Shipped("patches.json"));
            levels.AddRange(Shipped("levels.json").Select(l => l.ToString(Formatting.None)));
        }

        static JArray Shipped(string file)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", file)));
        }

        User Session(JToken request)
        {
            JToken first = request is JArray ? request[0] : request;
            User user;
            if (!sessions.TryGetValue((string)first["sid"] ?? "", out user))
            {
                throw new InvalidOperationException("NotAuthorized");
            }
            user.lastSeen = DateTime.UtcNow;
            return user;
        }

        static JToken Add(List<JToken> list, JToken item)
        {
            list.AddRange(item is JArray ? item.Children() : new[] { item });
            return null;
        }

        JToken Auth(JObject request)
        {
            string uid = (string)request["uid"];
            User user;
            if (!users.TryGetValue(uid, out user))
            {
                users[uid] = user = new User { uid = uid, name = uid };
            }
            sessions.Remove(user.sid ?? "");
            user.sid = Guid.NewGuid().ToString("N");
            user.lastSeen = DateTime.UtcNow;
            sessions[user.sid] = user;
            return new JObject { ["uid"] = uid, ["sid"] = user.sid, ["name"] = user.name, ["data"] = user.data, ["bonuses"] = DailyBonus(user) };
        }

        // The first login of a day gives the bonus of the day; days follow on while the user comes every day, else they start again.
        JArray DailyBonus(User user)
        {
            DateTime today = DateTime.Today;
            if (user.lastLogin >= today)
            {
                return new JArray();
            }
            user.bonusDay = user.lastLogin == today.AddDays(-1) ? user.bonusDay + 1 : 0;
            user.lastLogin = today;
            JArray config = new JArray(DailyRewards.Select((r, day) => new JObject { ["rewardType"] = r.type, ["amount"] = r.amount, ["day"] = day }));
            JObject bonus = (JObject)config[user.bonusDay % DailyRewards.Length].DeepClone();
            bonus["id"] = "bonus" + ++ids;
            bonus["day"] = user.bonusDay;
            bonus["config"] = config;
            return new JArray(bonus);
        }

        JToken Ping(User user)
        {
            List<JObject> mine = gifts.Where(g => (string)g["to"] == user.uid && !(bool)g["delivered"]).ToList();
            mine.ForEach(g => g["delivered"] = true);
            return new JObject
            {
                ["bonuses"] = DailyBonus(user),
                ["gifts"] = new JArray(mine.Select(g => new JObject(g.Properties().Where(p => p.Name != "to" && p.Name != "delivered")))),
                ["sl"] = statisticLevel
            };
        }

        static JToken UpdateData(User user, JObject request)
        {
            if (!string.IsNullOrEmpty((string)request["data"]))
            {
                user.data = (string)request["data"];
            }
            user.blockNotifications = (bool?)request["blockNotifications"] ?? false;
            return null;
        }

        static JToken LevelWin(User user, JObject request)
        {
            string campaign = (string)request["campaign"], level = (string)request["level"];
            JObject progress = (JObject)(user.levels[campaign] ?? (user.levels[campaign] = new JObject()));
            JToken old = progress[level];
            progress[level] = new JObject
            {
                ["score"] = Math.Max((int)request["score"], old == null ? 0 : (int)old["score"]),
                ["stars"] = Math.Max((int)request["stars"], old == null ? 0 : (int)old["stars"])
            };
            return null;
        }

        static JToken Stars(User user)
        {
            return new JObject { ["stars"] = new JObject(user.levels.Properties().Select(c => new JProperty(c.Name, new JObject(((JObject)c.Value).Properties().Select(l => new JProperty(l.Name, l.Value["stars"])))))) };
        }

        JToken SyncFriends(User user, JArray request)
        {
            foreach (JObject friend in request.Skip(1))
            {
                user.friends[(string)friend["uid"]] = new JObject { ["name"] = friend["name"], ["lastName"] = friend["lastName"] };
            }
            return FriendList(user);
        }

        JToken FriendList(User user)
        {
            return new JObject { ["friends"] = new JArray(user.friends.Properties().Select(f => Friend(user, f.Name, (JObject)f.Value))) };
        }

        JObject Friend(User user, string uid, JObject names)
        {
            User friend;
            users.TryGetValue(uid, out friend);
            JObject sent = new JObject();
            foreach (JObject gift in gifts.Where(g => (string)g["from"] == user.uid && (string)g["to"] == uid))
            {
                sent[(string)gift["giftType"]] = gift["time"];
            }
            return new JObject
            {
                ["uid"] = uid, ["name"] = names["name"], ["lastName"] = names["lastName"], ["online"] = Online(friend), ["CanInvite"] = friend == null,
                ["stars"] = friend == null ? 0 : friend.levels.Descendants().OfType<JProperty>().Where(p => p.Name == "stars").Sum(p => (int)p.Value),
                ["sent"] = sent
            };
        }

        static bool Online(User user)
        {
            return user != null && DateTime.UtcNow - user.lastSeen < TimeSpan.FromMinutes(5);
        }

        JToken FriendInfo(User user, string uid)
        {
            User friend;
            if (!users.TryGetValue(uid ?? "", out friend))
            {
                return new JObject { ["online"] = false };
            }
            return new JObject
            {
                ["online"] = Online(friend),
                ["rating"] = friend.levels.Descendants().OfType<JProperty>().Where(p => p.Name == "score").Sum(p => (int)p.Value),
                ["campaigns"] = new JObject { ["levels"] = new JObject(friend.levels.Properties().Select(c => new JProperty(c.Name, new JObject { ["lastLevel"] = ((JObject)c.Value).Properties().Max(l => int.Parse(l.Name)) }))) }
            };
        }

        JToken SendGift(User user, JObject request)
        {
            foreach (string to in request["to"].Values<string>())
            {
                gifts.Add(new JObject
                {
                    ["id"] = "gift" + ++ids, ["from"] = user.uid, ["fromName"] = user.name, ["to"] = to, ["giftType"] = request["giftType"],
                    ["request"] = request["request"], ["message"] = request["message"], ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["delivered"] = false
                });
            }
            return null;
        }

        // Patches newer than the client's patch version, and the newest version.
        JToken Patches(int patchVersion)
        {
            JToken[] newer = patches.Where(p => ((int?)p["patchVersion"] ?? 0) > patchVersion).ToArray();
            return new JObject { ["levels"] = new JArray(newer), ["patchVersion"] = newer.Select(p => (int)p["patchVersion"]).DefaultIfEmpty(patchVersion).Max() };
        }

        // Level updates newer than the client's version, each level's JSON then the hash of their versions, split by {DELIMITER} lines.
        JToken Levels(int version)
        {
            List<string> newer = levels.Where(l => (int)JObject.Parse(l)["version"] > version).ToList();
            string versions = string.Concat(newer.Select(l => (int)JObject.Parse(l)["version"] + ";"));
            string hash = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(versions)));
            return new JValue(string.Concat(newer.Select(l => l + "\n{DELIMITER}\n")) + hash);
        }
    }
}
