/*
 * Two tests run project types through the JSON library. A BattleCardInfo becomes a string
 * dictionary, goes inside a list to JSON text, comes back to objects and through Deserialize into
 * a CardModel, which is then changed and read. A raw chat reply with escaped characters is parsed
 * by ChatMsgData.
 */
using System.Collections.Generic;
using DataResource;
using Xunit;

// The outside libraries as the project's own classes use them: EDJson/MiniJSON JSON and the
// AntiCheat obscured values behind CardModel.
public class LibrariesTests
{
    [Fact]
    public void BattleCardRecordSurvivesJsonAndObscuredCardModel()
    {
        BattleCardInfo info = new BattleCardInfo
        {
            pcId = 90017, cardId = 1203, level = 45, rebirthTimes = 3, rarity = 4, MonsterId = 77,
            name = "关羽", faceIcon = "face_1203", figureImage = "fig_1203",
            maxHealthPoint = 5400, strength = 820, intelligence = 310, critRate = 12.5f,
            ListPassiveSkills = new List<PassiveSkillModel>(),
        };

        // As BattleRecord stores and replays the card list.
        string record = EDJson.Json.Serialize(new List<Dictionary<string, string>> { info.Serialize() });
        List<object> cards = EDJson.Json.Deserialize(record) as List<object>;
        BattleCardInfo back = BattleCardInfo.Deserialize(cards[0] as Dictionary<string, object>);

        CardModel card = new CardModel(back, -1);
        card.rebirthTimes++;
        // The later asserts expect 50 and 4: the record's level 45 plus 5, and rebirthTimes 3 plus
        // one.
        card.develop_level += 5;

        Assert.Equal(90017, card.pcId);
        Assert.Equal(1203, card.cardId);
        Assert.Equal(50, card.develop_level);
        Assert.Equal(4, (int)card.rebirthTimes);
        Assert.Equal(4, card.rarity);
        Assert.Equal(77, card.monsterId);
        Assert.Equal("关羽", card.name);
        // 12.5 is exact in binary, so the float can be compared exactly after the trip through
        // text.
        Assert.Equal(12.5f, back.critRate);
        Assert.Empty(back.ListPassiveSkills);
    }

    [Fact]
    public void ChatReplyIsReadByChatMsgData()
    {
        string reply = "{\"time\":1700000123,\"nick\":\"\\u5f20\\u4e09\",\"msg\":\"hello \\\"all\\\"\"}";

        ChatMsgData data = new ChatMsgData(ChatMessageType.WorldMessge, reply);

        Assert.Equal(1700000123, data.time);
        Assert.Equal("张三", data.nickSend);
        Assert.Equal("hello \"all\"", data.msg);
    }
}
