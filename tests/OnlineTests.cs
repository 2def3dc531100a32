/*
 * Checks the online features against a GameServer.Server that HostRun.WithServer holds on the
 * lobby address. Tests seed its users, events, prices, levels and patches, or call its handlers
 * through Call and Login. They then run the host with PlayAs under a chosen device id and search
 * the host's log. The other tests check JSON type dispatch, request encoding, response decoding,
 * save choice and friend gift timers in process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Script prefix that opens the map and waits for the online calls made on arrival.
    /// </summary>
    const string Map = "wait 1;click playButton;wait 4";

    static string PlayAs(string device, string commands, string prefs = null)
    {
        // ProcessStartInfo copies this process's environment, so the host started inside sees this
        // device id. The finally block clears it so later runs use their default.
        Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", device);
        try
        {
            return HostRun.Play(commands, prefs);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", null);
        }
    }

    static JObject Call(GameServer.Server server, JToken request)
    {
        // Dispatch takes the request as JSON text. The cast assumes a single-object answer, which
        // every call here uses or ignores.
        return (JObject)server.Dispatch(request.ToString());
    }

    static string Login(GameServer.Server server, string uid)
    {
        // Signs the uid in with network "dua" and returns the session id that other requests carry
        // as "sid".
        return (string)Call(server, new JObject { ["_t"] = "AuthRequest", ["uid"] = uid, ["network"] = "dua" })["sid"];
    }

    static string NewId(string what)
    {
        // Prefix plus eight GUID hex characters, so each test works with a user the server has not
        // seen.
        return what + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    [Fact]
    public void TheSessionLogsAuthPingsEventsAndPrices()
    {
        string device = NewId("session");
        string log = HostRun.WithServer(server =>
        {
            // statisticLevel 10 comes back as "sl":10 in the ping response asserted below.
            server.statisticLevel = 10;
            server.events.Add(new JObject { ["_t"] = "VideoAdEvent", ["id"] = 7, ["eventType"] = "VIDEO_AD", ["startFrom"] = 0, ["startTo"] = 4102444800000, ["place"] = "WorldMapAndShop", ["adType"] = "UnityAds" });
            // Event 8 has no startFrom and a startTo of 1. The log must not apply its AdMobAds
            // setting for BeforeLose.
            server.events.Add(new JObject { ["_t"] = "VideoAdEvent", ["id"] = 8, ["eventType"] = "VIDEO_AD", ["startTo"] = 1, ["place"] = "BeforeLose", ["adType"] = "AdMobAds" });
            server.prices.Add(new JObject { ["originProductId"] = "rubies1", ["targetProductId"] = "rubies1sale", ["startTo"] = 4102444800000 });
            // The 62-second wait must be long enough for the log to hold a PingRequest and its
            // response.
            return PlayAs(device, Map + ";wait 62");
        });
        Assert.Contains("Authorized " + device + " (dua)", log);
        Assert.Contains("Set new video ads config for WorldMapAndShop type:UnityAds", log);
        Assert.Contains("Set new video ads config for BeforeLose type:UnityAds", log); // shipped with the server
        Assert.DoesNotContain("config for BeforeLose type:AdMobAds", log);
        Assert.Contains("Custom price added: rubies1 -> rubies1sale", log);
        Assert.Contains("Friends: 0", log);
        Assert.Matches(@"Request \{""_t"":""PingRequest"",""sid"":""\w+""\}", log);
        Assert.Contains("Response {\"bonuses\":[],\"gifts\":[],\"sl\":10}", log);
    }

    [Fact]
    public void TheFirstStartOfADayShowsTheDailyBonusAndGivesIt()
    {
        string device = NewId("daily");
        string prefs = HostRun.NewPrefsDir();
        string screen = HostRun.WithServer(server =>
        {
            Login(server, device);
            // A login yesterday with bonusDay 1 must bring up the daily bonus popup showing day 3
            // with a reward of 2.
            server.users[device].lastLogin = DateTime.Today.AddDays(-1);
            server.users[device].bonusDay = 1;
            return PlayAs(device, Map + ";show;click CloseButton;show", prefs);
        });
        string[] s = screen.Split("scene 3");
        Assert.Contains("popup DailyBonusPopup", s[1]);
        Assert.Contains("HeaderLabel: Daily bonus, day 3!", s[1]);
        Assert.Contains("Day3/reward: 2 ", s[1]);
        Assert.DoesNotContain("popup", s[2]);
        // prefs.json holds wealth as a JSON string, so it is parsed twice. The 2 rubies from the
        // bonus must be saved.
        JObject wealth = JObject.Parse((string)JObject.Parse(File.ReadAllText(Path.Combine(prefs, "prefs.json")))["wealth"]);
        Assert.Equal(2, (int)wealth["rubies"]);
    }

    [Fact]
    public void F10MakesFakeFriendsWhoStandOnTheMapAtTheirLevels()
    {
        JObject friends = null;
        Dictionary<string, int> lastLevels = null;
        string prefs = HostRun.CheatsPrefs();
        string log = HostRun.WithServer(server =>
        {
            // Two runs with the same cheat prefs each press F10 on the map. The friends end up on
            // the server under TEST_MASTER.
            string played = HostRun.Play(Map + ";key F10;wait 2", prefs) + HostRun.Play(Map + ";key F10;wait 4", prefs);
            friends = server.users["TEST_MASTER"].friends;
            // For each friend id, the highest FirstCampaign level key the server holds for that
            // user.
            lastLevels = friends.Properties().ToDictionary(f => f.Name, f => ((JObject)server.users[f.Name].levels["FirstCampaign"]).Properties().Max(l => int.Parse(l.Name)));
            return played;
        });
        Assert.DoesNotContain("[error]", log);
        Assert.InRange(friends.Count, 9, 10); // ten random TEST_ ids, two may meet
        Assert.Contains("Friends: " + friends.Count, log);
        foreach (JProperty friend in friends.Properties())
        {
            string name = (string)friend.Value["name"];
            int last = lastLevels[friend.Name];
            // A friend whose last level is below 4 stands on the next one: last 2 gives
            // FirstCampaign/3. Last 4 gives SecondCampaign/1.
            Assert.Matches("(?m)^Add Friend To Level:" + (last < 4 ? "FirstCampaign/" + (last + 1) : "SecondCampaign/1") + " -> " + name + "\r?$", log);
            // Only friends standing in FirstCampaign get a level button on this map.
            if (last < 4)
            {
                Assert.Matches("(?m)^Setting friend " + name + " to button", log);
            }
        }
    }

    [Fact]
    public void AGiftSentToAFriendReachesThatFriendsNextPing()
    {
        string me = NewId("me"), friend = NewId("friend");
        (string asked, string received) = HostRun.WithServer(server =>
        {
            string friendSession = Login(server, friend);
            // The array form sends SyncFriendsRequest with the elements after it, making the
            // friend, named Bob, a friend of me.
            Call(server, new JArray(new JObject { ["_t"] = "SyncFriendsRequest", ["sid"] = Login(server, me) }, new JObject { ["_t"] = "SyncFriend", ["uid"] = friend, ["name"] = "Bob" }));
            // A GIFT with request true from the friend reaches me as "asks you for a life".
            Call(server, new JObject { ["_t"] = "SendGiftRequest", ["sid"] = friendSession, ["to"] = new JArray(me), ["giftType"] = "GIFT", ["request"] = true });
            // Closes the popup that opens on arrival and reopens the map, so the second screen
            // dump follows the online results.
            const string again = ";click Close;wait 1;click playButton;wait 2;show";
            // Me answers with firstButton, which sends a LIFE. Then the friend's run, against the
            // same server, must receive it.
            return (PlayAs(me, Map + again + ";click firstButton;wait 2"), PlayAs(friend, Map + again));
        });
        Assert.Contains("text: " + friend + " asks you for a life.", asked);
        Assert.Contains("Sent LIFE to Bob", asked);
        Assert.Contains("Received gift LIFE", received);
        Assert.Contains("text: " + me + " sent you a life.", received);
    }

    [Fact]
    public void WinsSavedOnTheServerComeBackWithEmptyPlayerPrefs()
    {
        string device = NewId("saves");
        string back = HostRun.WithServer(server =>
        {
            PlayAs(device, Map + ";key F11;wait 2", HostRun.CheatsPrefs()); // wins every level, level 1 first: each save sent holds its stars
            // The second run has fresh, empty prefs, so the stars must come from the server's
            // save.
            return PlayAs(device, Map + ";click Close;wait 1;click playButton;wait 2;show");
        });
        Assert.Contains("Save loaded from server", back);
        // Only the last map screen is searched, since it comes after the server save was loaded.
        Assert.Contains("LevelFirstCampaign1/star1", back.Substring(back.LastIndexOf("scene 3")));
    }

    [Fact]
    public void AClickOnAFriendsFaceOpensTheProfileWhoseLifeReachesTheFriend()
    {
        string me = NewId("me"), friend = NewId("friend");
        (string clicked, string received) = HostRun.WithServer(server =>
        {
            // The friend wins level 1 on the server, which gives him a place on me's map where his
            // face can be clicked.
            Call(server, new JObject { ["_t"] = "LevelWinRequest", ["sid"] = Login(server, friend), ["campaign"] = "FirstCampaign", ["level"] = "1", ["score"] = 900, ["stars"] = 1 });
            Call(server, new JArray(new JObject { ["_t"] = "SyncFriendsRequest", ["sid"] = Login(server, me) }, new JObject { ["_t"] = "SyncFriend", ["uid"] = friend, ["name"] = "Bob" }));
            return (PlayAs(me, Map + ";click MapFriendPrefab(Clone);show;click FriendProfilePopup(Clone)/sendButton;wait 2"), PlayAs(friend, Map + ";click Close;wait 1;click playButton;wait 2;show"));
        });
        Assert.Contains("popup FriendProfilePopup", clicked);
        Assert.Contains("FriendProfilePopup(Clone)/nameLabel: Bob", clicked);
        Assert.Contains("Sent LIFE to Bob", clicked);
        Assert.Contains("Received gift LIFE", received);
        Assert.Contains("text: " + me + " sent you a life.", received);
    }

    /// <summary>
    /// A friend button that only counts OnMouseDownCustom calls, so the test can see whether the
    /// map forwarded the click.
    /// </summary>
    sealed class TappedFace : FriendButtonUnity
    {
        public int taps;

        public override void OnMouseDownCustom()
        {
            taps++;
        }
    }

    [Fact]
    public void APressAndReleaseOnTheMapOverAFriendsFaceClicksThatFace()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        GameObject map = new GameObject("map");
        map.AddComponent<CampaignMapUnity>();
        TappedFace face = new GameObject("face").AddComponent<TappedFace>();
        // The face gets a MeshRenderer as its PhotoTexture.
        face.PhotoTexture = face.gameObject.AddComponent<MeshRenderer>();
        Vector3 at = Camera.main.WorldToScreenPoint(face.transform.position);
        // Press and release happen over the face's screen point, sent to the map as OnMouseDown
        // and then OnMouseUp, each followed by a frame.
        Engine.SetMouse(at, true);
        Engine.Send(map, "OnMouseDown");
        Engine.RunFrame();
        Engine.SetMouse(at, false);
        Engine.Send(map, "OnMouseUp");
        Engine.RunFrame();
        UnityEngine.Object.Destroy(camera);
        UnityEngine.Object.Destroy(map);
        UnityEngine.Object.Destroy(face.gameObject);
        // This frame completes the destroys before the assertion, so no objects outlast the test.
        Engine.RunFrame();
        Assert.Equal(1, face.taps);
    }

    [Fact]
    public void AFriendWhoWonALevelMovesOnTheMapWhenTheFriendsComeAgainThoughAnotherStandsInALaterCampaign()
    {
        string bob = NewId("bob"), ann = NewId("ann");
        string log = HostRun.WithServer(server =>
        {
            string bobSession = Login(server, bob), annSession = Login(server, ann);
            Func<string, int, JObject> win = (sid, level) => new JObject { ["_t"] = "LevelWinRequest", ["sid"] = sid, ["campaign"] = "FirstCampaign", ["level"] = level.ToString(), ["score"] = 900, ["stars"] = 1 };
            for (int level = 1; level <= 4; level++)
            {
                Call(server, win(annSession, level)); // Ann stands on SecondCampaign/1
            }
            // Bob wins only level 1 at first, so he is placed on FirstCampaign/2.
            Call(server, win(bobSession, 1));
            Call(server, new JArray(new JObject { ["_t"] = "SyncFriendsRequest", ["sid"] = Login(server, "TEST_MASTER") }, new JObject { ["_t"] = "SyncFriend", ["uid"] = bob, ["name"] = "Bob" }, new JObject { ["_t"] = "SyncFriend", ["uid"] = ann, ["name"] = "Ann" }));
            GameServer.Server.Handler info = server.handlers["FriendInfoRequest"];
            server.handlers["FriendInfoRequest"] = r =>
            {
                // The original answer is built before Bob's next win, so the first friend fetch
                // still sends his old progress.
                JToken answer = info(r);
                if ((string)r["uid"] == bob)
                {
                    // The moment the first fetch has answered, Bob moves from FirstCampaign/2 to
                    // FirstCampaign/3. This is the move the asserts check for.
                    Call(server, win(bobSession, 2)); // Bob wins level 2 once his progress is sent
                }
                return answer;
            };
            return PlayAs("TEST_MASTER", Map + ";key F10;wait 4", HostRun.CheatsPrefs()); // F10 signs in again, so the friends come again
        });
        Assert.Contains("Setting friend Bob to button", log);
        Assert.Contains("Add Friend To Level:FirstCampaign/3 -> Bob", log);
        Assert.Contains("Moving friend Bob from button Old to button New", log);
    }

    [Fact]
    public void ALevelUpdateAndAPatchOnTheServerChangeThatLevelWhoseStartIsReported()
    {
        AllLevels.InitializeLevels();
        // Level 0 is serialized and changed to TargetScore 900 with a new version number as the
        // update.
        JObject update = JObject.Parse(AllLevels.instance.GetLevel(0).Serialize());
        update["TargetScore"] = 900;
        update["version"] = 1700000005;
        JObject added = (JObject)update.DeepClone();
        // The clone with index 5 is a level that only the server holds.
        added["levelParameters"]["index"] = 5;
        string prefs = HostRun.NewPrefsDir();
        string log = HostRun.WithServer(server =>
        {
            server.levels.Add(update.ToString());
            server.levels.Add(added.ToString());
            // Both patches set moves with patchVersion 3: 7 for level 1 and 9 for level 5.
            server.patches.Add(new JObject { ["campaign"] = "FirstCampaign", ["level"] = 1, ["moves"] = 7, ["time"] = 0, ["patchVersion"] = 3 });
            server.patches.Add(new JObject { ["campaign"] = "FirstCampaign", ["level"] = 5, ["moves"] = 9, ["time"] = 0, ["patchVersion"] = 3 });
            string played = PlayAs(NewId("patch"), Map + ";click LevelFirstCampaign1;wait 3;show", prefs);
            // Starting level 1 must be reported to the server as a LevelStart statistic.
            Assert.Contains(server.statistics, hit => (string)hit["kind"] == "LevelStart" && (int)hit["data"]["level"] == 1);
            return played;
        });
        // A level that only the cache holds (FirstCampaign 5) takes its patch too, and the next start still reaches the map.
        Assert.Contains("Patched level FirstCampaign-5", log);
        // The second run uses the same prefs against a new server with no levels or patches. The
        // cached level must still load without error.
        string again = HostRun.WithServer(server => PlayAs(NewId("patch"), Map + ";show", prefs));
        Assert.DoesNotContain("[error]", again);
        Assert.Contains("scene 3", again);
        Assert.Contains("Updated FirstCampaign/1 Cod01 1700000005", log);
        // The patch replaces the level's 20 moves with 7, which the game screen then shows as
        // movesLabel 7.
        Assert.Contains("Patched level FirstCampaign-1 | Moves: 20 -> 7", log);
        Assert.Contains("Patch: 0 -> 3", log);
        Assert.Contains("label GameGui/movesLabel: 7", log);
        Assert.Contains("label GameGui/targetLabel: Score 900 points", log);
    }

    [Fact]
    public void JsonObjectMakesTheEventTypeItsUnderscoreTNamesAndNoOther()
    {
        // "_t" picks the concrete SpecialEvent type, and the fields that follow fill that type.
        Assert.IsType<ChallengeEvent>(JsonObject.Deserialize<SpecialEvent>("{\"_t\":\"ChallengeEvent\",\"id\":4,\"eventType\":\"ITEM_BONUS\"}"));
        VideoAdEvent ad = (VideoAdEvent)JsonObject.Deserialize<SpecialEvent>("{\"_t\":\"VideoAdEvent\",\"id\":3,\"eventType\":\"VIDEO_AD\",\"place\":\"WorldMapAndShop\",\"rewardType\":\"RUBIES\",\"rewardAmount\":5,\"adType\":\"UnityAds\",\"filter\":\"every\"}");
        Assert.Equal((3, SpecialEventType.VIDEO_AD, "WorldMapAndShop", RewardType.RUBIES, 5), (ad.id, ad.eventType, ad.place, ad.rewardType, ad.rewardAmount));
        Assert.ThrowsAny<TypeLoadException>(() => JsonObject.Deserialize<SpecialEvent>("{\"_t\":\"NoSuchEvent\"}"));
        // CustomPrice is a known type name but not a SpecialEvent, so it fails with a
        // serialization error instead of a type load error.
        Assert.Throws<Newtonsoft.Json.JsonSerializationException>(() => JsonObject.Deserialize<SpecialEvent>("{\"_t\":\"CustomPrice\"}"));
        // A framework type named in "_t" is refused like an unknown one.
        Assert.ThrowsAny<TypeLoadException>(() => JsonObject.Deserialize<SpecialEvent>("{\"_t\":\"System.Uri\"}"));
    }

    [Fact]
    public void RequestsCarryTheirTypeAndTheSessionOnlyWhenAuthorized()
    {
        // With no current auth, the encoded request holds only "_t" and its own fields, without
        // "sid".
        Auth.currentAuth = null;
        JObject anonymous = JObject.Parse(WWWRequestEncoder.Encode(new AuthRequest("dev", "dua")));
        Assert.Equal("{\"_t\":\"AuthRequest\",\"uid\":\"dev\",\"network\":\"dua\"}", anonymous.ToString(Newtonsoft.Json.Formatting.None));
        Auth.currentAuth = new AuthResponse { sid = "s1" };
        try
        {
            // Once authorized, "sid" is added, and enum fields are written as their names.
            JObject level = JObject.Parse(WWWRequestEncoder.Encode(new LevelLoseRequest { campaign = Campaign.SecondCampaign, level = 2, condition = LostCondition.ManualLost }));
            Assert.Equal(("LevelLoseRequest", "s1", "SecondCampaign", "ManualLost"), ((string)level["_t"], (string)level["sid"], (string)level["campaign"], (string)level["condition"]));
            // In an array, only the first request carries the session; the SyncFriend elements
            // have no "sid".
            JArray array = JArray.Parse(WWWRequestEncoder.EncodeArray(new SyncFriendsRequest(), new List<AbstractRequest> { new SyncFriend("u1", "Ann", "", "", null) }));
            Assert.Equal(("SyncFriendsRequest", "s1"), ((string)array[0]["_t"], (string)array[0]["sid"]));
            Assert.Equal(("SyncFriend", "Ann", null), ((string)array[1]["_t"], (string)array[1]["name"], array[1]["sid"]));
        }
        finally
        {
            Auth.currentAuth = null;
        }
    }

    [Fact]
    public void AnErrorAnswerThrowsItsErrorAndNoAnswerDecodesToNothing()
    {
        // Builds a WWWRequest from a real POST of the body to the lobby address.
        Func<string, WWWRequest> post = body => new WWWRequest(null, new WWW(HostRun.Lobby, Encoding.UTF8.GetBytes(body)));
        HostRun.WithServer(server =>
        {
            // An Error answer from the handler must surface as ErrorException carrying the error
            // name.
            server.handlers["PingRequest"] = r => GameServer.Server.Error("ServerOverloaded");
            server.handlers["CustomPricesRequest"] = r => new JArray(new JObject { ["originProductId"] = "a", ["targetProductId"] = "b" });
            ErrorException error = Assert.Throws<ErrorException>(() => WWWRequestEncoder.DecodeResponse(post("{\"_t\":\"PingRequest\"}"), P.Deserialize));
            Assert.Equal("ServerOverloaded", error.error);
            Assert.Equal("b", WWWRequestEncoder.DecodeResponseArray(post("{\"_t\":\"CustomPricesRequest\"}"), CustomPrice.DeserializeJson).Single().targetProductId);
            return 0;
        });
        // These posts run after the server has stopped, so there is no answer and both decoders
        // return null.
        Assert.Null(WWWRequestEncoder.DecodeResponse(post("{}"), P.Deserialize));
        Assert.Null(WWWRequestEncoder.DecodeResponseArray<CustomPrice>(post("{}"), null));
    }

    [Fact]
    public void TheBetterOfTheLocalAndTheServerSaveIsKept()
    {
        // Builds a default save with the first N FirstCampaign levels completed.
        Func<int, ProgressAbstract> save = completed =>
        {
            ProgressAbstract progress = Progress.CreateDefaultSave();
            for (int level = 1; level <= completed; level++)
            {
                progress.GetCampaignProgress(Campaign.FirstCampaign).GetLevelProgress(level).state = LevelStatus.Completed;
            }
            return progress;
        };
        ProgressAbstract one = save(1), two = save(2), otherOne = save(1);
        // The save with more completed levels wins in either argument order.
        Assert.Same(two, OnlineSaves.ChooseBetter(one, two));
        Assert.Same(two, OnlineSaves.ChooseBetter(two, one));
        // On a tie the first argument is kept, and a null save loses to the other.
        Assert.Same(one, OnlineSaves.ChooseBetter(one, otherOne));
        Assert.Same(one, OnlineSaves.ChooseBetter(one, null));
        Assert.Same(one, OnlineSaves.ChooseBetter(null, one));
    }

    [Fact]
    public void AFriendCanBeAskedAgainOnlyADayAfterTheLastGiftOfThatType()
    {
        FriendInfo friend = new FriendInfo();
        Assert.True(friend.CanRequest(GiftType.LIFE) && friend.CanGiftBeReceived());
        // A LIFE sent an hour ago blocks asking for one more and receiving a gift.
        friend.sent[GiftType.LIFE] = Utils.UnixTimeMillis() - 3600 * 1000;
        Assert.False(friend.CanRequest(GiftType.LIFE) || friend.CanGiftBeReceived());
        // 24 hours less the hour already passed leaves 23 × 3600 = 82800 seconds, with 5 seconds
        // allowed for the clock moving during the test.
        Assert.InRange(friend.GetRequestTypeTimer(GiftType.LIFE), 23 * 3600 - 5, 23 * 3600);
        // The wait is kept per gift type, so a GIFT can still be asked for.
        Assert.True(friend.CanRequest(GiftType.GIFT));
        friend.sent[GiftType.LIFE] = Utils.UnixTimeMillis() - 25 * 3600 * 1000L;
        // A send 25 hours ago is past the day, so the timer reads 0.
        Assert.Equal(0f, friend.GetRequestTypeTimer(GiftType.LIFE));
        friend.CanInvite = true;
        // A friend marked CanInvite cannot receive a gift, even with the day passed.
        Assert.False(friend.CanGiftBeReceived());
    }
}
