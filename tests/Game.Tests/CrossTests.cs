using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

// The cross-server tournament (KuaFu) as a player goes through it from the home screen: signing up
// with a card pool and groups, bidding for a seat, betting on another group, fighting a group
// stage's battle with its result and record (and another group's records), the stages on to the
// final and a champion, the hall of fame's worship and box; a seat at once for a player within the
// arena rank, and the rules that refuse what the player cannot pay or has used up.
// The stages move with the home screen's test button.
public class CrossTests
{
    // The tournament the servers' stand-in keeps in its run folder.
    static Dictionary<string, object> Stored(Play play)
    {
        return play.Server.Store.GetState("cross");
    }

    static Dictionary<string, object> Dic(Dictionary<string, object> d, string key)
    {
        return (Dictionary<string, object>)d[key];
    }

    static string OwnGpId()
    {
        return RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;
    }

    // A new player at a level the tournament is open to, on the home screen.
    static Play AtHome()
    {
        Play play = Play.AtHome();
        play.ChangePlayer(p => p["lv"] = 45L);
        return play;
    }

    static T OpenKuaFu<T>() where T : Component
    {
        Assert.True(Play.Frames(() => Find<HomeScene>() != null));
        UICamera.Notify(Find<HomeScene>().btnKuaFu, "OnClick", null);
        T panel = null;
        Assert.True(Play.Frames(() => Find<KuaFuMainCtrl>() != null && (panel = Find<T>()) != null));
        return panel;
    }

    // The header's return button, back to the screen before.
    static void Return<T>() where T : Component
    {
        HeadFrameBehaviour.GetInstance().OnClickReturn();
        Assert.True(Play.Frames(() => Find<T>() != null));
    }

    static void BackHome()
    {
        Return<HomeScene>();
    }

    // Back on the main screen, whose home tab asks the server again before it shows.
    static void ReturnToKuaFu()
    {
        Return<KuaFuMainCtrl>();
        Assert.True(Play.Frames(() => Find<KuaFu_ShouYeCtrl>() != null && Find<KuaFu_ShouYeCtrl>().dynamicContentAnchor.childCount > 0));
    }

    // The home screen's test button moves the tournament on; its answer names the stage.
    static void NextStage(string stage, string button = "OnClickTestKuafuNext", int season = 1)
    {
        Find<HomeScene>().SendMessage(button);
        AlertBox box = null;
        Assert.True(Play.Frames(() => (box = Find<AlertBox>()) != null && box.gameObject.activeSelf && box.labelContent.text == "Season " + season + ": " + stage));
        UICamera.Notify(box.Mask, "OnClick", null);
    }

    // An action the server refuses: a new notice shows its answer.
    static void Refused(string answer, Action action)
    {
        List<AlertBoxMini> shown = new List<AlertBoxMini>(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<AlertBoxMini>());
        action();
        Assert.True(Play.Frames(() => Array.Exists(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<AlertBoxMini>(), a => !shown.Contains(a) && a.labelText.text == answer)));
    }

    // Signing up from the home tab: the card pool chosen at a stroke, the groups made at a stroke
    // (three cards of three kinds fill the first group), finished as they are.
    static void SignUp()
    {
        SignUp<KuaFu_SYTelvarelPaiCtrl>();
    }

    static void SignUp<T>() where T : Component
    {
        KuaFu_SYBaoMinCtrl baoMing = OpenKuaFu<KuaFu_SYBaoMinCtrl>();
        baoMing.SendMessage("OnClickGetCanSaiZiGe");
        KuaFu_SelectCardsCtrl select = null;
        Assert.True(Play.Frames(() => (select = Find<KuaFu_SelectCardsCtrl>()) != null && select.seclecCardCount.text == "0/20"));
        select.SendMessage("OnClickShortCutChoose");
        Assert.Equal("3/20", select.seclecCardCount.text);
        select.SendMessage("OnClickCreateCardGroup");
        KuaFucardGroupEditCtrl edit = null;
        Assert.True(Play.Frames(() => (edit = Find<KuaFucardGroupEditCtrl>()) != null && edit.loadCardGroupCtrl.hasStarted));
        Assert.Empty(edit.loadCardGroupCtrl.GetComponentsInChildren<LoadCard>());
        KuaFucardGroupEditCtrl empty = edit;
        edit.SendMessage("OnClickShortcutGroup");
        Assert.True(Play.Frames(() => (edit = Find<KuaFucardGroupEditCtrl>()) != null && edit != empty && edit.loadCardGroupCtrl.hasStarted));
        Assert.Equal(3, edit.loadCardGroupCtrl.GetComponentsInChildren<LoadCard>().Length);
        edit.SendMessage("OnClickFinish");
        AlertBox box = null;
        Assert.True(Play.Frames(() => (box = Find<AlertBox>()) != null && box.gameObject.activeSelf));
        UICamera.Notify(box.btnType2Certain, "OnClick", null);
        Assert.True(Play.Frames(() => Find<T>() != null));
    }

    // A new player has no arena rank: the seat is bid for, the bidding opens at once.
    static KF_TelvarelPaiDescCtrl BidDialog()
    {
        KF_TelvarelPaiDescCtrl desc = null;
        Assert.True(Play.Frames(() => (desc = Find<KF_TelvarelPaiDescCtrl>()) != null && desc.leftSeat.text.Length > 0));
        return desc;
    }

    static void Bid()
    {
        KF_TelvarelPaiDescCtrl desc = BidDialog();
        desc.SendMessage("onClickTelvarelPai");
        Assert.True(Play.Frames(() => desc.myRank.text == "My rank: 1"));
    }

    [Fact]
    public void PlayerSignsUpWithACardPoolAndGroups()
    {
        using (Play play = AtHome())
        {
            SignUp();
            KF_TelvarelPaiDescCtrl desc = BidDialog();
            Assert.Equal("No bid yet", desc.myRank.text);

            // The groups are kept, the player signed up without a seat; their cards are the pool's.
            Dictionary<string, object> entrant = Dic(Dic(Stored(play), "entrants"), OwnGpId());
            Assert.Equal(0L, entrant["seat"]);
            Dictionary<string, object> saved = Dic(Dic(Stored(play), "groups"), OwnGpId());
            List<string> pool = new List<string>(saved["pcids"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
            pool.Sort();
            Assert.Equal(new List<string> { "1", "2", "3" }, pool);
            Assert.Equal(3, Dic(saved, "groups").Count);
            List<object> pcIds = (List<object>)play.Server.Store.GetPlayer(RoleData.Own().UserID)["cross_pcids"];
            pcIds.Sort();
            Assert.Equal(new List<object> { 1L, 2L, 3L }, pcIds);
        }
    }

    [Fact]
    public void BidTakesASeatWhenTheDrawBegins()
    {
        using (Play play = AtHome())
        {
            SignUp();
            KF_TelvarelPaiDescCtrl desc = BidDialog();
            Assert.Equal("Seats to bid for: [ffffff]8", desc.leftSeat.text);
            desc.SendMessage("onClickTelvarelPai");
            Assert.True(Play.Frames(() => desc.myRank.text == "My rank: 1"));
            Assert.Equal(90, RoleData.Own().YuanBao);
            Assert.Equal(90L, play.Server.Store.GetPlayer(RoleData.Own().UserID)["daobi"]);
            Assert.Equal("Bid rank: 1", Find<KuaFu_SYTelvarelPaiCtrl>().jingpaiRank.text);

            // The highest bid of the server takes a seat: the player waits for the first round.
            BackHome();
            NextStage("Round 1 draw");
            KuaFu_SYWaitingFight_PlayerCtrl waiting = OpenKuaFu<KuaFu_SYWaitingFight_PlayerCtrl>();
            Dictionary<string, object> entrant = Dic(Dic(Stored(play), "entrants"), OwnGpId());
            Assert.Equal(1L, entrant["seat"]);
            Assert.Equal(10L, entrant["bid"]);
            Assert.StartsWith("Group ", waiting.fenzu.text);
        }
    }

    [Fact]
    public void BetOnAnotherGroupBuysATicketAndPaysWhenItsPlayersGoOn()
    {
        using (Play play = AtHome())
        {
            SignUp();
            Bid();
            BackHome();
            NextStage("Round 1 draw");
            OpenKuaFu<KuaFu_SYWaitingFight_PlayerCtrl>().SendMessage("OnClickFenzu");
            KuaFu_FenzuCtrl groups = null;
            Assert.True(Play.Frames(() => (groups = Find<KuaFu_FenzuCtrl>()) != null && groups.GetComponentsInChildren<KuaFu_FenzuItemCtrl>().Length == 8));

            // Another group whose two strongest players are stronger than the other two.
            KuaFu_FenzuItemCtrl pick = null;
            List<KuaFuFaceCtrl> best = null;
            foreach (KuaFu_FenzuItemCtrl item in groups.GetComponentsInChildren<KuaFu_FenzuItemCtrl>())
            {
                List<KuaFuFaceCtrl> faces = new List<KuaFuFaceCtrl>(item.GetComponentsInChildren<KuaFuFaceCtrl>());
                if (faces.Exists(f => f.getServerIdAndPlayerId() == OwnGpId())) continue;
                faces.Sort((a, b) => int.Parse(b.levelLabel.text).CompareTo(int.Parse(a.levelLabel.text)));
                if (int.Parse(faces[1].levelLabel.text) > int.Parse(faces[2].levelLabel.text))
                {
                    pick = item;
                    best = faces.GetRange(0, 2);
                    break;
                }
            }
            Assert.NotNull(pick);
            // The faces come without a level's needed experience: their level bars show empty.
            Assert.Equal(0f, best[0].levelSlide.sliderValue);
            foreach (KuaFuFaceCtrl face in best) UICamera.Notify(face.checkBox.gameObject, "OnClick", null);
            pick.SendMessage("OnClickTelvarelCai");
            Assert.True(Play.Frames(() => RoleData.Own().YuanBao == 70));
            Dictionary<string, object> stored = Stored(play);
            Assert.Equal(520L, stored["pool"]);
            Dictionary<string, object> ticket = (Dictionary<string, object>)((List<object>)stored["tickets"])[0];
            Assert.Equal(best[0].getServerIdAndPlayerId() + "," + best[1].getServerIdAndPlayerId(), ticket["selected"]);
            Assert.True(Play.Frames(() => Find<KuaFu_CaiQuanCtrl>() != null && Find<KuaFu_CaiQuanCtrl>().luckNum.text == ticket["no"].ToString()));

            // The round is fought and settled: the right bet returns twice its cost.
            ReturnToKuaFu();
            BackHome();
            NextStage("Round 1");
            NextStage("Round 2 draw");
            UICamera.Notify(Find<HomeScene>().btnKuaFu, "OnClick", null);
            AwardDialogCtrl award = null;
            Assert.True(Play.Frames(() => (award = Find<AwardDialogCtrl>()) != null));
            Assert.Equal("Correct bets", award.titleLabel.text);
            Assert.True(Play.Frames(() => RoleData.Own().YuanBao == 110));
            Assert.Equal(110L, play.Server.Store.GetPlayer(RoleData.Own().UserID)["daobi"]);
        }
    }

    [Fact]
    public void GroupStageBattleShowsItsResultAndRecord()
    {
        using (Play play = AtHome())
        {
            SignUp();
            Bid();
            BackHome();
            NextStage("Round 1 draw");
            NextStage("Round 1");
            OpenKuaFu<KuaFu_SYFighting_PlayerCtrl>().SendMessage("OnClickBattle");
            KuaFu_KaiZhanCtrl fight = null;
            Assert.True(Play.Frames(() => (fight = Find<KuaFu_KaiZhanCtrl>()) != null && fight.currEnemyData != null));
            string enemy = fight.currEnemyData.faceData.name;
            // The rival's group holds one card and four empty slots.
            fight.OnClickFight();
            FinallyDialogCtrl result = null;
            Assert.True(Play.Frames(() => (result = Find<FinallyDialogCtrl>()) != null && result.kuafuGo.activeSelf) || Play.Frames(() => (result = Find<FinallyDialogCtrl>()) != null && result.kuafuGo.activeSelf));

            // The server kept the fight: the result shows the stage's wins and stars so far.
            Dictionary<string, object> kept = (Dictionary<string, object>)((List<object>)Stored(play)["fights"]).FindLast(f => ((Dictionary<string, object>)f)["attacker"].ToString() == OwnGpId());
            Assert.Equal(kept["victory"].ToString(), result.kuafuVictoryLabel.text);
            Assert.Equal(kept["stars"].ToString(), result.kuafuStarLabel.text);
            Assert.NotEqual(string.Empty, kept["record"]);

            Play.LeaveResult(result);
            Assert.True(Play.Frames(() => (fight = Find<KuaFu_KaiZhanCtrl>()) != null && fight.currEnemyData != null));
            Assert.Equal(kept["victory"] + ",", fight.currEnemyData.battleRecord);
            Assert.Equal(new List<int> { 1 }, fight.currEnemyData.hasUsedGroupNumList);

            // The records tab lists the fight; its detail shows both sides' cards.
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            KuaFuMainCtrl main = null;
            Assert.True(Play.Frames(() => (main = Find<KuaFuMainCtrl>()) != null && main.btnBattleRecord.activeSelf));
            UICamera.Notify(main.btnBattleRecord, "OnClick", null);
            KuaFu_BattleRecordItemCtrl record = null;
            Assert.True(Play.Frames(() => (record = Array.Find(FindAll<KuaFu_BattleRecordItemCtrl>(), r => r.attackerLabel.text == RoleData.Own().NickName)) != null));
            Assert.Equal(enemy, record.victimLabel.text);
            record.SendMessage("OnClickRecord");
            Kuafu_BattleRecordDetailDialogCtrl detail = null;
            Assert.True(Play.Frames(() => (detail = Find<Kuafu_BattleRecordDetailDialogCtrl>()) != null && detail.GetComponentsInChildren<AccountItemCtrl>().Length > 0));
            detail.GetComponentInParent<CommonDialogFrameCtrl>().OnClickClose();

            // Another group's fights, its rivals' among themselves, have their records too.
            Kuafu_BattleRecordCtrl records = Find<Kuafu_BattleRecordCtrl>();
            records.SendMessage("OnCickChangeGroup");
            KuaFuRecordBtnItemCtrl other = Array.Find(records.groupGrid.GetComponentsInChildren<KuaFuRecordBtnItemCtrl>(), b => b.title.text != records.btnGroupLabel.text);
            UICamera.Notify(other.gameObject, "OnClick", null);
            Assert.True(Play.Frames(() => records.btnGroupLabel.text == other.title.text && FindAll<KuaFu_BattleRecordItemCtrl>().Length > 0
                && Array.TrueForAll(FindAll<KuaFu_BattleRecordItemCtrl>(), r => r.attackerLabel.text != RoleData.Own().NickName && r.victimLabel.text != RoleData.Own().NickName)));
            Find<KuaFu_BattleRecordItemCtrl>().SendMessage("OnClickRecord");
            Assert.True(Play.Frames(() => (detail = Find<Kuafu_BattleRecordDetailDialogCtrl>()) != null && detail.GetComponentsInChildren<AccountItemCtrl>().Length == 2));
        }
    }

    [Fact]
    public void StagesMoveOnToTheFinalAndAChampion()
    {
        using (Play play = AtHome())
        {
            SignUp();
            Bid();
            BackHome();
            foreach (string stage in new[] { "Round 1 draw", "Round 1", "Round 2 draw", "Round 2", "Round 3 draw", "Round 3", "Round 4 draw", "Round 4", "Final draw" })
            {
                NextStage(stage);
            }

            // The final's draw: one group of the two who came through the rounds.
            Dictionary<string, object> stored = Stored(play);
            List<object> finalists = (List<object>)((Dictionary<string, object>)((List<object>)Dic(stored, "draws")["5"])[0])["players"];
            Assert.Equal(2, finalists.Count);
            UICamera.Notify(Find<HomeScene>().btnKuaFu, "OnClick", null);
            Component waiting = null;
            Assert.True(Play.Frames(() => (waiting = (Component)Find<KuaFu_SYWaitingJueSai_ViewerCtrl>() ?? Find<KuaFu_SYWaitingJueSai_PlayerCtrl>()) != null));
            waiting.SendMessage("OnClickFenzu");
            KuaFu_FenzuItemCtrl final = null;
            Assert.True(Play.Frames(() => (final = Find<KuaFu_FenzuItemCtrl>()) != null && final.GetComponentsInChildren<KuaFuFaceCtrl>().Length == 2));
            Assert.Equal("Final", final.title.text);
            Assert.Equal("KuaFu_JueSaiFenzu(Clone)", Find<KuaFu_FenzuCtrl>().name);
            ReturnToKuaFu();
            BackHome();

            // The final is fought; its winner is the season's champion, shown on the home tab.
            NextStage("Final");
            NextStage("Hall of fame");
            string champion = Dic(Dic(Stored(play), "history"), "1")["gpid"].ToString();
            Assert.Contains(champion, finalists);
            KuaFu_SYMingRenTangCtrl hall = OpenKuaFu<KuaFu_SYMingRenTangCtrl>();
            Assert.True(Play.Frames(() => hall.nickName.text.Length > 0));
            Assert.Equal("Local:" + Dic(Dic(Stored(play), "history"), "1")["nickName"], hall.nickName.text);

            // The next season opens its sign-up and keeps the champion; the reset button starts anew.
            BackHome();
            NextStage("Sign-up", season: 2);
            OpenKuaFu<KuaFu_SYBaoMinCtrl>();
            Assert.Equal(champion, Dic(Dic(Stored(play), "history"), "1")["gpid"]);
            BackHome();
            NextStage("Sign-up", "OnClickTestKuafuReset");
            Assert.Empty(Dic(Stored(play), "history"));
        }
    }

    [Fact]
    public void HallOfFameShowsTheChampionTakesAWorshipAndItsBox()
    {
        using (Play play = AtHome())
        {
            foreach (string stage in new[] { "Round 1 draw", "Round 1", "Round 2 draw", "Round 2", "Round 3 draw", "Round 3", "Round 4 draw", "Round 4", "Final draw", "Final", "Hall of fame" })
            {
                NextStage(stage);
            }
            Dictionary<string, object> champion = Dic(Dic(Stored(play), "history"), "1");
            UICamera.Notify(Find<HomeScene>().btnMingRenTang, "OnClick", null);
            kuaFu_MRTMainCtrl hall = null;
            Assert.True(Play.Frames(() => (hall = Find<kuaFu_MRTMainCtrl>()) != null && hall.nameAndDescGo.activeSelf));
            Assert.Equal(champion["gsName"] + ":" + champion["nickName"], hall.name.text);
            Assert.Equal("Champion of season 1", hall.title.text);

            hall.SendMessage("OnClickRole");
            kuaFu_MRTDescCtrl desc = null;
            Assert.True(Play.Frames(() => (desc = Find<kuaFu_MRTDescCtrl>()) != null && desc.kf_MRTDescItemCtrl.nickName.text.Length > 0));
            KuaFu_MRTDescItemCtrl item = desc.kf_MRTDescItemCtrl;
            Assert.Equal("X0", item.leftBoxCount.text);

            // The first worship is free and gives a box; opening it gives its awards.
            item.SendMessage("OnClickXianBao");
            kuafu_getBaoxiangDialogCtrl box = null;
            Assert.True(Play.Frames(() => (box = Find<kuafu_getBaoxiangDialogCtrl>()) != null));
            Assert.Equal("X1", item.leftBoxCount.text);
            Assert.Equal("Worshipped 1", item.beiMobai.text);
            Assert.Equal(1L, Dic(Dic(Dic(Stored(play), "history"), "1"), "worship")[OwnGpId()]);
            Dictionary<string, object> before = new Dictionary<string, object>(play.Server.Store.GetPlayer(RoleData.Own().UserID));
            box.SendMessage("OnClickBaoxiang");
            Assert.True(Play.Frames(() => item.leftBoxCount.text == "X0"));
            Dictionary<string, object> after = play.Server.Store.GetPlayer(RoleData.Own().UserID);
            long gained = (long)after["tongqian"] - (long)before["tongqian"] + (long)after["soul"] - (long)before["soul"] + (long)after["daobi"] - (long)before["daobi"];
            Assert.Contains(gained, new[] { 5000L, 200L, 20L });
            Assert.Equal(0L, Dic(Dic(Dic(Stored(play), "history"), "1"), "boxes")[OwnGpId()]);
        }
    }

    [Fact]
    public void PlayerWithinTheArenaRankTakesASeatAtSignUp()
    {
        using (Play play = AtHome())
        {
            play.ChangePlayer(p => p["arena"] = new Dictionary<string, object> { { "rank_lv", 1L }, { "points", 0L } });
            Assert.Equal("Last arena rank: 1", OpenKuaFu<KuaFu_SYBaoMinCtrl>().lastArenaRankLabel.text);
            BackHome();
            SignUp<KuaFu_SYTiaoZhengCtrl>();
            Assert.Null(Find<KF_TelvarelPaiDescCtrl>());
            Dictionary<string, object> entrant = Dic(Dic(Stored(play), "entrants"), OwnGpId());
            Assert.Equal(1L, entrant["seat"]);
            Assert.Equal(0L, entrant["bid"]);
        }
    }

    [Fact]
    public void BidsBetsAndWorshipsRefuseWhatThePlayerCannotPayOrHasUsedUp()
    {
        using (Play play = AtHome())
        {
            // A bid the player cannot pay: refused, no bid kept.
            SignUp();
            KF_TelvarelPaiDescCtrl desc = BidDialog();
            play.ChangePlayer(p => p["daobi"] = 0L);
            Refused("Not enough gold", () => desc.SendMessage("onClickTelvarelPai"));
            Assert.Equal("No bid yet", desc.myRank.text);
            Assert.Equal(0L, Dic(Dic(Stored(play), "entrants"), OwnGpId())["bid"]);

            // Without a bid there is no seat: the player only watches, and a bet needs its gold.
            BackHome();
            NextStage("Round 1 draw");
            OpenKuaFu<KuaFu_SYWaitingFight_ViewerCtrl>().SendMessage("OnClickFenzu");
            KuaFu_FenzuItemCtrl group = null;
            Assert.True(Play.Frames(() => (group = Find<KuaFu_FenzuItemCtrl>()) != null));
            KuaFuFaceCtrl[] faces = group.GetComponentsInChildren<KuaFuFaceCtrl>();
            UICamera.Notify(faces[0].checkBox.gameObject, "OnClick", null);
            UICamera.Notify(faces[1].checkBox.gameObject, "OnClick", null);
            Refused("Not enough gold", () => group.SendMessage("OnClickTelvarelCai"));
            Assert.Empty((List<object>)Stored(play)["tickets"]);

            // Worships cost 0, 10 and 20 gold; a fourth is refused.
            ReturnToKuaFu();
            BackHome();
            foreach (string stage in new[] { "Round 1", "Round 2 draw", "Round 2", "Round 3 draw", "Round 3", "Round 4 draw", "Round 4", "Final draw", "Final", "Hall of fame" })
            {
                NextStage(stage);
            }
            play.ChangePlayer(p => p["daobi"] = 30L);
            UICamera.Notify(Find<HomeScene>().btnMingRenTang, "OnClick", null);
            kuaFu_MRTMainCtrl hall = null;
            Assert.True(Play.Frames(() => (hall = Find<kuaFu_MRTMainCtrl>()) != null && hall.nameAndDescGo.activeSelf));
            hall.SendMessage("OnClickRole");
            kuaFu_MRTDescCtrl mrt = null;
            Assert.True(Play.Frames(() => (mrt = Find<kuaFu_MRTDescCtrl>()) != null && mrt.kf_MRTDescItemCtrl.nickName.text.Length > 0));
            KuaFu_MRTDescItemCtrl item = mrt.kf_MRTDescItemCtrl;
            int[] goldLeft = { 30, 20, 0 };
            for (int i = 0; i < 3; i++)
            {
                item.SendMessage("OnClickXianBao");
                Assert.True(Play.Frames(() => RoleData.Own().YuanBao == goldLeft[i] && item.leftBoxCount.text == "X" + (i + 1)));
            }
            Refused("No worships left", () => item.SendMessage("OnClickXianBao"));
            Assert.Equal("X3", item.leftBoxCount.text);
            Assert.Equal(3L, Dic(Dic(Dic(Stored(play), "history"), "1"), "worship")[OwnGpId()]);
            Assert.Equal(0L, play.Server.Store.GetPlayer(RoleData.Own().UserID)["daobi"]);
        }
    }
}
