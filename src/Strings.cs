/*
 * Holds the game's display text in one static class. A handful of fields near the top hold
 * readable text directly. The rest hold digit strings that are resolved against the dictionary
 * DataService returns for "string_language.json". `_` resolves one key, Array resolves a whole key
 * array into a List, and the StringsExtensions methods let a key string call `_` on itself. S
 * reads any public static string field by its name through reflection, so a name can be passed
 * through S and then `_` to reach text. Every field is a mutable static shared by all callers. The
 * text table must be loaded into DataService before lookups return text instead of the "err"
 * marker.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class Strings
{
    /// <summary>
    /// Every member is static, so an object built here carries no state of its own. Reads, writes
    /// and lookups all go through the class itself, and two instances would see exactly the same
    /// values.
    /// </summary>
    public Strings() { }


    /// <summary>
    /// A single space, not an empty string. `_` short-circuits only on null or empty input, so this
    /// value would go on to the table lookup if passed to it, rather than coming back as
    /// string.Empty.
    /// </summary>
    public static string staticGameTip = " ";

    /// <summary>
    /// These fields, down to WifiConnect and UnkownNetError, hold readable text itself rather than
    /// a digit key, so showing them does not depend on the text table. They are public and not
    /// readonly, so any code can overwrite them at runtime, and later reads and S calls then return
    /// the new value.
    /// </summary>
    public static string staticDownloadPleaseWait = "Loading...";

    /// <summary>
    /// Two literal prefixes kept side by side. Like every field here they can be reassigned, and
    /// S("staticVersionPrefix") returns whatever the field holds at the moment of the call.
    /// </summary>
    public static string staticVersionPrefix = "Version:";
    public static string staticVersionPrefixData = "Resource:";

    /// <summary>
    /// The staticLoadingClient group is literal text as well. Each entry is a separate field, so S
    /// can reach any of them by its exact, case-sensitive name.
    /// </summary>
    public static string staticLoadingClientInitApp = "init app...";
    public static string staticLoadingClientCheckVersion = "Checking version...";
    /// <summary>
    /// The # and $ marks are plain characters, not composite-format items. string.Format leaves
    /// them unchanged, so filling them takes a text replacement such as string.Replace rather than
    /// string.Format.
    /// </summary>
    public static string staticLoadingClientDownloadFiles = "Loading resources(# files, $)...";
    /// <summary>
    /// Carries one # mark and no format items. Passing this string to string.Format returns it
    /// unchanged, with the # still in place.
    /// </summary>
    public static string staticLoadingClientLoadData = "Loading(#)...";
    /// <summary>
    /// Same single # mark as the entry above. Only a text replacement changes it.
    /// </summary>
    public static string staticLoadingClientDesearlize = "Extracting(#)...";
    public static string staticLoadingClientSuccess = "Load successfully!";

    /// <summary>
    /// Two literal messages that differ only in wording. Both are plain mutable fields with no link
    /// to the text table.
    /// </summary>
    public static string NetShut = "Disconnected! Please click OK to retry!";
    public static string NetShutFatal = "Error! Please restart game!";

    /// <summary>
    /// Literal text, kept apart from the digit keys that follow. Reassigning it affects every later
    /// reader, because the field is shared statically.
    /// </summary>
    public static string Tip = "Notice";

    public static string topOkBtnLable = "OK";

    public static string IsExit = "Exit game";
    /// <summary>
    /// A composite format string with three items. string.Format(DoloadingBuddle, 3, 10, "2MB")
    /// gives "Loading...（3/10 2MB）". Passing fewer than three arguments throws FormatException, and
    /// extra arguments are ignored.
    /// </summary>
    public static string DoloadingBuddle = "Loading...（{0}/{1} {2}）";

    /// <summary>
    /// Three more literal messages. Like the others above, they are shown as stored and are not
    /// looked up.
    /// </summary>
    public static string NetNotConnet = "No internet connection, check it";
    public static string MoblieNetConnect = "You're using 3G, downloading resources?";
    public static string WifiConnect = "Using wifi";

    public static string UnkownNetError = "Error! Unstable connection! Status:";

    /// <summary>
    /// From here on, most values are six-digit strings. Passed to `_` or Array, each one is looked
    /// up as a key in the string_language.json table. Editing a value changes which table entry is
    /// shown. Renaming a field changes only the name S must be given.
    /// </summary>
    public static string DevelopAllSuccuss = "370000";
    public static string InputOnlyNumberOrChar = "370002";

    /// <summary>
    /// These Active keys are separate fields. S("ActiveSuccess") returns the digit string, and `_`
    /// applied to that result returns the table text or the err marker.
    /// </summary>
    public static string ActiveSuccess = "370003";
    public static string PleaseInputActiveCode = "370004";
    public static string PleaseInputActiveCodeTitle = "370005";
    public static string PleaseInputActiveCodeDesc = "370006";
    public static string ActiveReceive = "370007";
    public static string ActiveActivation = "370008";

    /// <summary>
    /// Scalar keys like these resolve one at a time through `_`. A key absent from the table comes
    /// back as "err_" followed by the key, for example "err_370009", rather than as the key itself.
    /// </summary>
    public static string GetOrderError = "370009";
    public static string PaySuccess = "370010";


    public static string AwardPreview = "370012";

    public static string BattleSkillNoTarget = "370013";

    /// <summary>
    /// Three keys at indexes 0 to 2. Strings.Array(RestrainArmy) resolves them in order, and any
    /// key missing from the table is dropped. The resulting List can therefore be shorter than
    /// three, and its later items can move down an index.
    /// </summary>
    public static string[] RestrainArmy =
    {
        "370014"
        ,"370015"
        ,"370016"
    };

    /// <summary>
    /// Five keys at indexes 0 to 4. The array is one shared static instance and its elements are
    /// writable, so a write such as Camp[2] = x is seen by every later reader. S cannot return it,
    /// because its cast to string fails for array fields.
    /// </summary>
    public static string[] Camp =
    {
        "370017"
        ,"370018"
        ,"370019"
        ,"370020"
        ,"370021"
    };
    /// <summary>
    /// Also five keys, the same length as Camp, so any index from 0 to 4 is valid in both arrays.
    /// Index 5 throws IndexOutOfRangeException in either one.
    /// </summary>
    public static string[] Camp2 =
    {
        "370022"
        , "370023"
        , "370024"
        , "370025"
        , "370026"
    };
    /// <summary>
    /// Like every scalar key, these can be read by name. S("VerifyLogonErrorWithCode") yields the
    /// digit string, and `_` turns that into text, so a misspelled name fails at the S step and
    /// returns string.Empty.
    /// </summary>
    public static string VerifyLogonErrorWithCode = "370027";
    public static string AleradyBeFujiangCantToBeRebirthed = "370028";

    /// <summary>
    /// A run of scalar keys with no array tying them together. Each one must be resolved with its
    /// own `_` call.
    /// </summary>
    public static string AlreadySelectThisJinnang = "370029";
    public static string GroupCardCantBeMaterialCard = "370030";
    public static string FujiangOfOne = "370031";
    public static string SameNameFujiangForOtherCard = "370032";
    public static string IsFujiangForOtherCard = "370033";
    public static string AlreadyInGroupSameCard = "370034";
    public static string SameCardAlreadyInGroup = "370035";
    public static string AlreadyFujiangAlert = "370036";
    public static string AlreadyFujiangTip = "370037";
    public static string AlreadyFujiangConfirm = "370038";
    public static string FujiangTip = "370039";
    /// <summary>
    /// Three keys, indexes 0 to 2. FujiangDescs and FujiangChangeAttri below have the same length,
    /// so one index from 0 to 2 stays in range across all three.
    /// </summary>
    public static string[] FujiangJobs = 
    {
        "370040"

        ,"370041"
        
        ,"370042"
    };
    /// <summary>
    /// Three entries, matching the length of the arrays before and after it. Array over it yields
    /// up to three texts in this order.
    /// </summary>
    public static string[] FujiangDescs = 
    {
        "370043"

        ,"370044"
        
        ,"370045"
    };
    /// <summary>
    /// Three entries as well. An unresolved key removes its slot from Array's result, so positions
    /// in the result match the source only when every key is present.
    /// </summary>
    public static string[] FujiangChangeAttri = 
    {
        "370046"

        ,"370047"
        
        ,"370048"
    };
    /// <summary>
    /// Three scalar keys. Each is read directly or through S, then passed to `_`.
    /// </summary>
    public static string YuanfenDesc = "370049";
    public static string FujiangYuanfenPrefix = "370050";
    public static string RebirthContent = "370051";
    
    /// <summary>
    /// A single key. When the table has not been loaded, `_` returns just "err" for it, with no key
    /// suffix.
    /// </summary>
    public static string LogonErr = "370052";

    /// <summary>
    /// Five keys, indexes 0 to 4. RarityName[5] throws IndexOutOfRangeException. Array(RarityName)
    /// returns between zero and five texts, depending on how many keys the table holds.
    /// </summary>
    public static string[] RarityName =
    {
        "370053"

        , "370054"

        , "370055"

        , "370056"

        , "370057"
    };


    /// <summary>
    /// Three keys in a row with numeric suffixes in their names. S needs the exact names, for
    /// example S("GoOnBuyCards_1").
    /// </summary>
    public static string GoOnBuyCards = "370062";
    public static string GoOnBuyCards_1 = "370063";
    public static string GoOnBuyCards_2 = "370064";
    public static string SDKRstErorr = "370065";


    /// <summary>
    /// The field named Error holds a digit key like its neighbours. It is unrelated to the "err"
    /// marker that `_` returns on failure.
    /// </summary>
    public static string InformTip = "370066";
    public static string Error = "370067";
    public static string Warning = "370068";
    public static string InputUser = "370069";
    public static string InputPwd = "370070";
    public static string InputConfirmPwd = "370071";
    /// <summary>
    /// The digits inside these field names belong to the names only. S must be given them exactly,
    /// as in S("InputChar4_10").
    /// </summary>
    public static string InputChar4_10 = "370072";
    public static string InputChar4_14 = "370073";
    public static string InputWord0_10 = "370074";
    public static string NotConfirmPwd = "370075";
    public static string ServerMaintain = "370076";
    public static string InputRoleName = "370077";
    public static string RoleNameUsed = "370078";
    public static string RoleNameTooLong = "370079";
    public static string BattleNotSkip = "370080";
    public static string BattleUnlockSweep = "370081";
    public static string BattleUnlockExplore = "370082";   
    /// <summary>
    /// The More...Required keys are independent fields. Reassigning one does not affect the others
    /// or any array.
    /// </summary>
    public static string MoreGoldRequired = "370083";
    public static string MoreSoulRequired = "370084";
    public static string MoreBaoshiRequired = "370085";
    public static string MoreRecruitRequired = "370086";
    public static string MoreResourceRequired = "370087";
    public static string NoOpen = "370088";
    public static string OpenWithChapterLevel = "370089";
    public static string NoCardIntoBattle = "370090";
    public static string CardCostExcess = "370091";
    public static string ConfirmMelt = "370092";
    public static string HasHighRarityCard = "370093";
    public static string SmeltTip = "370094";
    public static string GetShiQi = "370095";
    /// <summary>
    /// Trailing spaces after some of these declarations do not affect the values. Each holds
    /// exactly the six digits between its quotes.
    /// </summary>
    public static string LoginSuccess = "370096";
    public static string LoginError = "370097"; 
    public static string LoginNotExist = "370098"; 
    public static string LoginPassError = "370099";
    public static string LoginForbid = "370100"; 
    public static string LoginOut = "370101"; 
    public static string UserManage = "370102"; 
    public static string Resolutions = "370103"; 
    public static string SetResolution = "370104";
    /// <summary>
    /// Fifteen keys, indexes 0 to 14. With every key present, Array(PlayerInfo) returns fifteen
    /// texts in order. If the key at index 3 is missing, the List has fourteen items, and the text
    /// for PlayerInfo[4] sits at index 3.
    /// </summary>
    public static string[] PlayerInfo = 
    {
        "370105"
        ,"370106"
        ,"370107"
        ,"370108"
        ,"370109"
        ,"370110"
        ,"370111"
        ,"370112"
        ,"370113"
        ,"370114"
        ,"370115"
        ,"370116"
        ,"370117"
        ,"370118"
        ,"370119"
    };
    /// <summary>
    /// Scalar keys resolved one by one through `_`. Calling `_` with debuginfo false suppresses the
    /// Unity error log for a miss but still returns the err marker.
    /// </summary>
    public static string DoLoginAreaErrorHaveLog = "370120"; 
    public static string CookieNo = "370121"; 
    public static string GetCookieSvrError = "370122"; 
    public static string GetSvrListError = "370123"; 
    public static string RoleCreateError = "370124"; 
    public static string RoleCreateSuccess = "370125"; 
    public static string RegisterSuccess = "370126";
    public static string RegisterError = "370127";
    public static string RegisterErrorHaveReg = "370128";
    public static string RegisterErrorInputErr = "370129";
    public static string RegisterConfirmError = "370130";
    public static string RegisterErrorForbid = "370131";
    public static string CreateRoleExist = "370132";
    public static string NicknameModifySuccess = "370133";
    public static string NicknameModify = "370134";
    public static string NicknameModify2 = "370135";
    public static string NicknameModifyError = "370136";
	
    /// <summary>
    /// Plain scalar keys. Nothing here is computed, so a value changes only when code assigns the
    /// field.
    /// </summary>
    public static string CardsSaveError = "370137";
    public static string CardsListSaveOK = "370138";
    public static string CardsListSaveError = "370139";
    public static string LoadCardListsError = "370140";
    public static string DefaultSkillName = "370141";
    public static string LockedName = "370142";
    public static string LockedSkill5 = "370143";
    public static string LockedSkill10 = "370144";
    public static string PassiveSkill = "370145";
    public static string ActiveSkill = "370146";
    public static string MoreLiangCaoRequired = "370147";
    public static string HangingUp = "370148";
    public static string MoreDaobiRequired = "370149";

    /// <summary>
    /// The NetError group holds digit keys, unlike the literal NetShut and NetNotConnet messages
    /// above. These therefore need the text table before they show text.
    /// </summary>
    public static string NetError = "370150";
    public static string DownloadError = "370151";
    public static string HaveNotVerifyUser = "370152";
    public static string HaveNotVerifyWithoutGS = "370153";
    public static string NetErrorReturnLogon = "370154";
    public static string NetErrorRegister = "370155";
    public static string NetErrorRegSucLogErr = "370156";
    public static string NetErrorClickAgain = "370157";

    /// <summary>
    /// A key of its own, not one of the thirty-one Loading_Tip entries gathered into LoadingTips
    /// below. Reading LoadingTips never touches it.
    /// </summary>
    public static string Loading_TipsCount = "370158";
    /// <summary>
    /// Loading_Tip0 to Loading_Tip30 are declared before LoadingTips, and the array initializer
    /// below depends on that order to find them already set.
    /// </summary>
    public static string Loading_Tip0 = "370159";
    public static string Loading_Tip1 = "370160";
    public static string Loading_Tip2 = "370161";
    public static string Loading_Tip3 = "370162";
    public static string Loading_Tip4 = "370163";
    public static string Loading_Tip5 = "370164";
    public static string Loading_Tip6 = "370165";
    public static string Loading_Tip7 = "370166";
    public static string Loading_Tip8 = "370167";
    public static string Loading_Tip9 = "370168";
    public static string Loading_Tip10 = "370169";
    public static string Loading_Tip11 = "370170";
    public static string Loading_Tip12 = "370171";
    public static string Loading_Tip13 = "370172";
    public static string Loading_Tip14 = "370173";
    public static string Loading_Tip15 = "370174";
    public static string Loading_Tip16 = "370175";
    public static string Loading_Tip17 = "370176";
    public static string Loading_Tip18 = "370177";
    public static string Loading_Tip19 = "370178";
    public static string Loading_Tip20 = "370179";
    public static string Loading_Tip21 = "370180";
    public static string Loading_Tip22 = "370181";
    public static string Loading_Tip23 = "370182";
    public static string Loading_Tip24 = "370183";
    public static string Loading_Tip25 = "370184";
    public static string Loading_Tip26 = "370185";
    public static string Loading_Tip27 = "370186";
    public static string Loading_Tip28 = "370187";
    public static string Loading_Tip29 = "370188";
    public static string Loading_Tip30 = "370189";

    /// <summary>
    /// Static field initializers run in textual order, so each Loading_TipN already holds its key
    /// when this array is built. Moving the array above them would fill it with nulls. The array
    /// copies the references at that moment, so reassigning Loading_Tip5 later leaves
    /// LoadingTips[5] unchanged. It has thirty-one entries, indexes 0 to 30.
    /// </summary>
    public static string[] LoadingTips ={
         Loading_Tip0
        ,Loading_Tip1
        ,Loading_Tip2
        ,Loading_Tip3
        ,Loading_Tip4
        ,Loading_Tip5 
        ,Loading_Tip6 
        ,Loading_Tip7 
        ,Loading_Tip8 
        ,Loading_Tip9
        ,Loading_Tip10 
        ,Loading_Tip11 
        ,Loading_Tip12
        ,Loading_Tip13 
        ,Loading_Tip14
        ,Loading_Tip15 
        ,Loading_Tip16
        ,Loading_Tip17
        ,Loading_Tip18
        ,Loading_Tip19
        ,Loading_Tip20 
        ,Loading_Tip21 
        ,Loading_Tip22
        ,Loading_Tip23
        ,Loading_Tip24
        ,Loading_Tip25 
        ,Loading_Tip26 
        ,Loading_Tip27
        ,Loading_Tip28
        ,Loading_Tip29
        ,Loading_Tip30
    };

    /// <summary>
    /// Scalar keys again. `_` looks each one up against the table fetched on that call, so a table
    /// loaded later is picked up without any reset here.
    /// </summary>
    public static string PayError = "370190";
    public static string ClosePPRecharge = "370191";
    public static string RestoreRefreshSkillBugHaveLock = "370192";
    public static string NeedSameStarsToRebith = "370193";
    public static string KickOut = "370194";
    public static string BackBgBeyondTime = "370195";
    public static string ActiveCodeError = "370196";
    public static string CancelActive = "370197";
    public static string ActiveCodeEmpty = "370198";
    public static string GetBonusSuccess = "370199";
    public static string NeedToUpdateClient = "370200";
    public static string ChapterBonusReq1 = "370201";
    public static string ChapterBonusReq2 = "370202";
    public static string ChapterBonusReq3 = "370203";
    public static string GainAlready = "370204";
    public static string AddressStrategy = "370205";

    /// <summary>
    /// S matches these underscore names case-sensitively. S("battle_cdt_level") finds the field,
    /// while S("Battle_cdt_level") gets null from GetField and returns string.Empty with an error
    /// log.
    /// </summary>
    public static string battle_cdt_level = "370206";
    public static string battle_cdt_armykind = "370207";
    public static string battle_cdt_exclude_armykind = "370208";
    public static string battle_cdt_rarity = "370209";
    public static string battle_cdt_cardlevel = "370210";
    public static string battle_cdt_card = "370211";
    public static string battle_cdt_camp = "370212";
    public static string battle_cdt_exclude_camp = "370213";
    /// <summary>
    /// Five scalar keys with a shared prefix. They are separate fields, so code that wants them as
    /// a list has to build one itself or use one of the arrays instead.
    /// </summary>
    public static string rarity_white = "370214";
    public static string rarity_green = "370215";
    public static string rarity_blue = "370216";
    public static string rarity_purple = "370217";
    public static string rarity_orange = "370218";
    /// <summary>
    /// Four scalar keys sharing the camp_ prefix. They are independent of the Camp and Camp2 arrays
    /// above, and assigning one changes no array element.
    /// </summary>
    public static string camp_wei = "370219";
    public static string camp_shu = "370220";
    public static string camp_wu = "370221";
    public static string camp_qun = "370222";
    /// <summary>
    /// Four scalar keys with the amrykind_ prefix. S needs that exact spelling to find them.
    /// </summary>
    public static string amrykind_gong = "370223";
    public static string amrykind_qi = "370224";
    public static string amrykind_qiang = "370225";
    public static string amrykind_dun = "370226";
    
    public static string ShanZei = "370227";
    public static string PurchaseSuccess = "370228";

    public static string ReqBattleCondition = "370229";
    public static string Wu = "370230";
    public static string NoZizhong = "370231";
    public static string ForceRevenue = "370232";

    public static string RevenueSuccess = "370233";
    public static string HaveHangupFinish = "370234";
    public static string RevenueWait = "370235";

    public static string LiangcaoFull = "370236";

    /// <summary>
    /// Scalar keys. Any of them can be passed through StringsExtensions, for example
    /// SelectServer._(), which gives the same result as Strings._(SelectServer).
    /// </summary>
    public static string OffString = "370237";
    public static string SelectServer = "370238";
    

    public static string Connecting = "370239";
    public static string ReConnecting = "370240";
    public static string Sending = "370241";

    public static string RetakeCity = "370242";
    public static string DontMeltLastCard = "370243";

    public static string NoneInvade = "370244";
    public static string EveryTenMinutes = "370245";

    public static string UnitDan = "370246";

    /// <summary>
    /// Five Rank scalar keys, kept as separate fields rather than an array. Each is read and
    /// resolved on its own.
    /// </summary>
    public static string RankTongqian = "370247";
    public static string RankSoul = "370248";
    public static string RankLv = "370249";
    public static string RankCards = "370250";
    public static string RankMaster = "370251";

    public static string YuanBao2 = "370252";
    public static string PropertyNames = "370253";
    public static string SkillLock = "370254";
    public static string PleaseRecharge = "370255";

    public static string Recharge = "370256";
    public static string PreRecharge = "370257";

    public static string LvSuffix = "370258";
    public static string Shijie = "370259";
    public static string Xitong = "370260";
    public static string Protected = "370261";

    public static string RankWinpoint = "370262";

    public static string HonorablePrivalege = "370263";
    public static string PrivalegeGift = "370264";
    public static string NeedToAccumulate = "370265";
    public static string TheOriginalPrice = "370266";
    public static string ShortCutLiangcao = "370267";
    public static string ShortCutSoul = "370268";
    public static string ShortCutFinishHangup = "370270";
    public static string ShortCutExplore = "370271";

    public static string ShortCutRevenue = "370272";
    public static string ShortCutHanupMutil = "370273";
    public static string ShortCutRetakeAll = "370274";

    public static string TodayShiQi = "370275";
    public static string RemainingShiQi = "370276";
    public static string ShiQiAdd = "370277";
    public static string ShiQiCount = "370278";
    public static string ShiQiGuan = "370279";
    public static string GongJi = "370280";
    public static string ShengMing = "370281";
    public static string CanAwards = "370282";
    public static string PurchaseGold = "370283";
    public static string CannotSendEmpty = "370284";
    /// <summary>
    /// Three keys, indexes 0 to 2. This array is distinct from the scalar ChatTitle2 further down,
    /// and S("ChatTitle") fails its string cast because the field is an array.
    /// </summary>
    public static string[] ChatTitle = {"370285", "370286", "370287"};
    public static string Send = "370288";
    public static string LowFramRatio = "370289";
    public static string UnLockNewChapter = "370290";

    /// <summary>
    /// Keys from here on continue as plain scalar fields. Their values are unique only where the
    /// text shows it, and `_` cares only about the value, not the field name.
    /// </summary>
    public static string MaxLevel = "370293";
    public static string UpdateClient = "370294";
    public static string UpdateJsons = "370295";

    public static string FiefHaveOpen = "370303";
    public static string FiefNotOpen = "370304";
    public static string FiefMaxLv = "370305";
    public static string FiefIsUpTo = "370306";
    public static string FiefUpTongqianTo = "370307";
    public static string FiefUpSpeedTo = "370308";

    public static string HasRevenge = "370309";
    public static string Revenge = "370310";
    public static string DefendSuccess = "370311";
    public static string DefendFailed = "370312";
    public static string CombatPower = "370313";
    
    public static string CombatSimple = "370314";
    public static string PvpSearchFirstly = "370315";

    public static string PvpSearchFailed = "370316";

    public static string CardMaxLevel = "370317";
    public static string SkillMaxLevel = "370318";
    public static string DragCardToDevelop = "370319";

    public static string DragCardToMelt = "370320";

    /// <summary>
    /// Scalar keys with short names. S("Hp") and S("Fight") find them only with exactly this
    /// casing.
    /// </summary>
    public static string Force = "370321";
    public static string Intell = "370322";
    public static string Hp = "370323";
    public static string Fight = "370324";
    public static string subCd = "370325";
    public static string ArmorChuantou = "370326";
    public static string SkillChuantou = "370327";
    public static string Combat = "370328";
    public static string BingQuanLimit = "370329";
    public static string LevelLimit = "370330";

    /// <summary>
    /// Separate scalar keys. YuanBao and the earlier YuanBao2 are different fields holding
    /// different digit strings, so they resolve to different table entries.
    /// </summary>
    public static string TongQian = "370331";
    public static string YuanBao = "370332";
    public static string RebirthDan = "370333";
    public static string Soul = "370334";
    public static string BaoShi = "370335";

    public static string HangupInterruptWarning = "370336";
    public static string HangupAtLeastOnce = "370337";
    public static string HangupLowerThanMax = "370338";
    public static string MaxLvPskWillRefresh = "370339";
    public static string NoPassiveSkill = "370340";
    public static string HasRebirthToMax = "370341";
    public static string RebirthToMax = "370342";
    public static string RebirthNeedLv = "370343";
    public static string RebirthSuccess = "370344";
    public static string UnLockWhenRebirth = "370345";
    public static string OpenNeedDevelopLv = "370346";
    public static string OpenNeedLv = "370347";
    public static string OpenCardSlotNeedLv = "370348";
    public static string OpenJinnangNeedLv = "370349";
    public static string MaterialCantBeDevelop = "370350";
    public static string NoFenghuangMaterial = "370351";
    public static string NextRefreshtime = "370352";
    public static string CannotRevengeBecauseProtected = "370353";
    public static string AutoZhenRong = "370354";
    public static string SetZhen = "370355";

    public static string HasNoAdd = "370356";
    public static string CannotInsertSameCard = "370357";
    public static string CannotRebirthBecaseNoMaterial = "370358";
    public static string CannotRebirthBecaseNoMaterialButCanCompund = "370359";

    /// <summary>
    /// Seven keys, indexes 0 to 6. A loop bounded by ZBtnslabel.Length stays in range.
    /// Array(ZBtnslabel) keeps the order but drops any key the table lacks.
    /// </summary>
    public static string[] ZBtnslabel = 
    {
         "370360" 
        ,"370361"
        ,"370362"
        ,"370363"
        ,"370364"
        ,"370365"
        ,"370366"
    };


    /// <summary>
    /// Scalar keys. Each `_` call fetches the table again, so one missing entry leaves the rest
    /// unaffected.
    /// </summary>
    public static string BuyCountError = "370367";
    public static string Synthetic = "370368";
    public static string DebrisSynthetic = "370369";
    public static string DebrisString = "370370";
    public static string DuiHuanString = "370371";
    public static string DuiHuanError = "370372";
    public static string RefreshMystery = "370373";
    public static string RefreshMysteryByYuanbao = "370374";
    public static string MysteryCostNotEnough = "370375";
    public static string EmailResourceSuccess = "370376";
    public static string EmailResourceError = "370377";
    public static string GetAndDelete = "370378";
    public static string DelEmailError = "370379";
    public static string OneToDelEmail = "370380";
    public static string QCBySelf = "370381";
    public static string getviolesoul = "370382";
    public static string vipError = "370383";
    public static string vipPrivilegeIsBuy = "370384";
    public static string vipPrivilegePackageError = "370385";
    public static string vipLvError = "370386";

    /// <summary>
    /// Three scalar keys. They are not linked to the OneStar, TwoStar and threeStar fields further
    /// down, which hold other digit strings.
    /// </summary>
    public static string ThreeStarTitle = "370387";
    public static string TwoStarTitle = "370388";
    public static string OneStarTitle = "370389";
    public static string CannotRebirth = "370390";
    public static string GainTongqian = "370391";
    public static string ExpendTongqian = "370392";
    public static string cannotX2WhenNotAutoSkill = "370393";
    public static string CardGroupOpenLv = "370394";
    public static string Second = "370395";
    public static string Dan = "370396";
    public static string IsFriend = "370397";
    public static string IsEnemy = "370398";
    public static string CommonColon = "370399";
    public static string TimeToSettlement = "370400";
    public static string LeftCount = "370401";
    public static string NextTimeToRestore = "370402";
    public static string CurrentBaoshi = "370403";
    public static string CurrentRebirthDan = "370404";
    public static string CurrentSoul = "370405";
    public static string jingjiError = "370406";
    public static string jingjiError2 = "370407";
    public static string qcError = "370408";
    public static string qcCountByOtherError = "370409";

    /// <summary>
    /// Three keys, indexes 0 to 2. Reading TelvarelJiTitle[3] throws IndexOutOfRangeException.
    /// </summary>
    public static string[] TelvarelJiTitle = {"370410","370411","370412"};
    public static string ChooseMaterial = "370413";
    public static string SelectJinNang = "370414";
    public static string jingjiCountError = "370417";
    public static string NoPassiveSkillToRefresh = "370418";
    public static string NoPassiveSkillToRestore = "370419";
    public static string shengwangError = "370420";

    public static string MaterialCard = "370421";
    public static string FuJiangCard = "370422";
    public static string BattleFailed = "370423";
    public static string BattleSuccess = "370424";
    public static string qcCountError = "370425";
    public static string qieCuo = "370426";
    public static string MeltTip = "370427";
    public static string RefreshCardHasResotreToOrigin = "370428";
    public static string LevelTooLow = "370429";
    /// <summary>
    /// Five keys, indexes 0 to 4, written on one line. The array initializer fixes the length at
    /// five.
    /// </summary>
    public static string[] RankTitle = {"370430", "370431", "370432", "370433","370434"};
    /// <summary>
    /// Four keys, indexes 0 to 3. Array(ThatCard) returns at most four texts.
    /// </summary>
    public static string[] ThatCard = {"370435","370436","370437","370438"};
    public static string OutOfConditions = "370439";
    public static string CannotSignIn = "370440";
    public static string OutOfTime = "370441";
    public static string LevelPacksLevel = "370442";
    public static string Signinbonus = "370443";
    public static string Cumulativerecharge = "370444";
    public static string Receive = "370445";
    public static string GoRecharge = "370446";
    public static string MayError = "370447";
    public static string HasReceive = "370448";
    public static string HasSignToday = "370449";
    public static string Sign = "370450";
    public static string HasSign = "370451";
    public static string SignDay = "370452";
    public static string NoOpenNow = "370453";
    public static string SignVipLabel = "370454";
    public static string SignTip = "370455";
    public static string SendLiangCaoTip = "370456";
    public static string SendLiangCaoCount = "370457";
    public static string SendLiangCaoCount2 = "370458";
    public static string TimeNotOn = "370459";
    public static string AutoGroupSymbol = "370460";
    public static string SkillCd = "370461";
    public static string Worship = "370462";
    public static string HasWorship = "370463";
    public static string HasWorshipTip = "370464";
    public static string WorshipTip = "370465";
    public static string WorshipContent = "370466";
    public static string WorshipTime = "370467";
    public static string FullLiangCao = "370468";
    public static string FragmentProgress = "370469";
    public static string FenghuangCompoundNumLess = "370470";
    public static string FenghuangCompoundStarNoMatch = "370471";
    public static string FenghuangCompoundHasMax = "370472";
    public static string FenghuangCompoundTip = "370473";
    public static string ChooseAll = "370474";
    public static string UnChooseAll = "370475";
    public static string preRechargeTip1 = "370476";
    public static string preRechargeTip2 = "370477";
    public static string InputGiftBagCode = "370478";
    public static string CashGiftBag = "370479";
    public static string ArcherTalent = "370480";
    public static string KnightTalent = "370481";
    public static string FootmanTalent = "370482";
    public static string FormationFront = "370483";
    public static string FormationMiddle = "370484";
    public static string FormationBack = "370485";
    public static string FormationMatrix = "370486";
    /// <summary>
    /// Five keys. MaterialCardName below also has five, so the same index from 0 to 4 selects a
    /// matching slot in both arrays.
    /// </summary>
    public static string[] MaterialCardDescribe = 
    {
         "370487"
         ,"370488"
         ,"370489"
         ,"370490"
         ,"370491"
    };
    /// <summary>
    /// Five keys, the same length as MaterialCardDescribe. Array results from the two arrays stay
    /// aligned only while every key in both is present in the table.
    /// </summary>
    public static string[] MaterialCardName = 
    {
         "370492"
         ,"370493"
         ,"370494"
         ,"370495"
         ,"370496"
    };
    /// <summary>
    /// Scalar keys for the Morale group. Each is a separate field, readable through S by its exact
    /// name.
    /// </summary>
    public static string MoraleAttack = "370497";
    public static string Morale = "370498";
    public static string MoraleHp = "370499";
    public static string MoraleCost = "370500";
    public static string MoraleLess = "370501";
    public static string ResetSuccess = "370502";
    public static string ModeNotOpen = "370503";
    public static string FightContrast = "370504";
    public static string GainYuChongTip = "370505";
    public static string ExchangeOnlyOnceEvery = "370506";
    public static string HasExchange = "370507";
    public static string YuanBaoLess = "370508";
    public static string ZiHunLess = "370509";
    public static string ZiHun = "370510";
    public static string RefreshSuccess = "370511";
    public static string NowPage = "370512";
    public static string NoDebrisNow = "370513";
    public static string NoCardsNow = "370514";
    public static string NoJinNangNow = "370515";
    public static string NoPropNow = "370516";
    public static string LimitBagCount = "370517";
    public static string TipCardUpperLimit = "370518";
    /// <summary>
    /// A long run of scalar keys. A key missing from the table shows on screen as "err_" followed
    /// by its digits, which makes the miss visible.
    /// </summary>
    public static string PuGong = "370519";
    public static string BaoJi = "370520";
    public static string HuJia = "370521";
    public static string SkillHuJia = "370522";
    public static string GongSu = "370523";
    public static string RenXing = "370524";
    public static string MingZhong = "370525";
    public static string ShanBi = "370526";
    public static string YiDong = "370527";
    public static string GongJiFanWei = "370528";
    public static string HuJiaChuanTou = "370529";
    public static string FaShuChuanTou = "370530";
    public static string GongJiLiJiaCheng = "370531";
    public static string XueLiangJiaCheng = "370532";
    public static string Unlocked = "370533";
    public static string UnActivate = "370534";
    public static string UnActiveTip = "370535";
    public static string UnlockedTip = "370536";
    public static string HasUseThisArmy = "370537";
    public static string CantUpArmy = "370538";
    public static string ArmyIsMaxLV = "370539";
    public static string ArmyUpSuccess = "370540";
    public static string ArmyUpNoPoints = "370541";

    public static string CampSkillInitialState = "370542";
    public static string Restrain = "370543";
    public static string HasPoints = "370544";
    public static string ArmyRestraintBasic = "370545";
    public static string ArmyRestraintSpecial = "370546";
    public static string ArmyRestraintPersonal = "370547";
    public static string AreadyExchanged = "370548";
    public static string Buy = "370549";
    public static string HasBuy = "370550";
    public static string NewServerGift = "370551";
    public static string FreeCountdown = "370552";
    public static string SkipGuide = "370553";
    public static string ExitGame = "370554";
    public static string BaiJian = "370555";
    public static string XuYuan = "370556";
    /// <summary>
    /// Five keys, indexes 0 to 4. Each cardFilter array has its own fixed length, so an index that
    /// fits one may not fit another.
    /// </summary>
    public static string[] cardFilterCountry = 
    {
         "370557"
        , "370558"
        , "370559"
        , "370560"
        , "370561"
    };
    /// <summary>
    /// Seven keys, indexes 0 to 6.
    /// </summary>
    public static string[] cardFilterJob = 
    {
         "370562"
        , "370563"
        , "370564"
        , "370565"
        , "370566"
        , "370567"
        , "370568"
    };
    /// <summary>
    /// Four keys, indexes 0 to 3.
    /// </summary>
    public static string[] cardFilterKind = 
    {
         "370569"
        , "370570"
        , "370571"
        , "370572"
    };
    /// <summary>
    /// Six keys, indexes 0 to 5. That is one more than RarityName, so index 5 is valid here but
    /// throws there.
    /// </summary>
    public static string[] cardFilterRarity = 
    {
         "370573" 
        , "370574"
        , "370575"
        , "370576"
        , "370577"
        , "370578"
    };
    /// <summary>
    /// Four keys, indexes 0 to 3.
    /// </summary>
    public static string[] cardFilterDifferentValue = 
    {
         "370579"
        , "370580"
        , "370581"
        , "370582"
    }; 
    /// <summary>
    /// Two keys, indexes 0 and 1.
    /// </summary>
    public static string[] cardFilterFujiang = 
    {
         "370583"
        ,"370584"
    };
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] cardFilterFujiangAndSex = 
    {
         "370585"
        ,"370586"
        ,"370587"
    };
    /// <summary>
    /// Two keys, indexes 0 and 1.
    /// </summary>
    public static string[] cardFilterAsc = 
    {
         "370588"
        ,"370589"
    };
    /// <summary>
    /// Six keys, indexes 0 to 5.
    /// </summary>
    public static string[] CardFilterBigFilter = 
    {
        "370590"
        ,"370591"
        ,"370592"
        ,"370593"
        ,"370594"
        ,"370595"
    }; 
    /// <summary>
    /// Seven keys, indexes 0 to 6. This is the same length as cardFilterJob, though the two arrays
    /// hold different digit strings.
    /// </summary>
    public static string[] CardFilterTitles = 
    {
         "370596"
        ,"370597"
        ,"370598"
        ,"370599"
        ,"370600"
        ,"370601"
        ,"370602"
    }; 
    /// <summary>
    /// Six keys, indexes 0 to 5. Array(UpActiveCard) returns at most six texts, in this order.
    /// </summary>
    public static string[] UpActiveCard = 
    {
         "370603"
        ,"370604"
        ,"370605"
        ,"370606"
        ,"370607"
        ,"370608"
    }; 
    /// <summary>
    /// Five keys. The first holds the same digit string as RefreshSkillNomalTitle, so `_` gives
    /// both the same text. Because strings are values here, reassigning RefreshSkillNomalTitle
    /// later does not change RefreshSkillCard[0].
    /// </summary>
    public static string[] RefreshSkillCard = 
    {
         "371373"
        ,"370610"
        ,"370611"
        ,"370612"
        ,"370613"
    };
    /// <summary>
    /// Ten keys, indexes 0 to 9. The longest of the card-related arrays in this stretch.
    /// </summary>
    public static string[] RebirthCard = 
    {
         "370614"
        ,"370615"
        ,"370616"
        ,"370617"
        ,"370618"
        ,"370619"
        ,"370620"
        ,"370621"
        ,"370622"
        ,"370623"
    }; 
    /// <summary>
    /// Four keys, indexes 0 to 3.
    /// </summary>
    public static string[] RebirthCardklNames = 
    {
         "370624"
        ,"370625"
        ,"370626"
        ,"370627"
    };
    /// <summary>
    /// Seven keys, indexes 0 to 6.
    /// </summary>
    public static string[] CardInfolabel = 
    {
         "370628"
        ,"370629"
        ,"370630"
        ,"370631"
        ,"370632"
        ,"370633"
        ,"370634"
    }; 
    /// <summary>
    /// Eight keys, indexes 0 to 7. A loop over DevelopeCard.Length visits all eight.
    /// </summary>
    public static string[] DevelopeCard = 
    {
         "370635"
        ,"370636"
        ,"370637"
        ,"370638"
        ,"370639"
        ,"370640"
        ,"370641"
        ,"370642"
    };
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] EndLessRankDialoglabel = 
    {
         "370643"
        ,"370644"
        ,"370645"
    };
    /// <summary>
    /// Eight keys, indexes 0 to 7.
    /// </summary>
    public static string[] CityInfolabels = 
    {
         "370646"
        ,"370647"
        ,"370648"
        ,"370649"
        ,"370650"
        ,"370651"
        ,"370652"
        ,"370653"
    };
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] MailCheckBoxLabel = 
    {
         "370654"
        ,"370655"
        ,"370656"
    };
    /// <summary>
    /// Four keys, indexes 0 to 3.
    /// </summary>
    public static string[] BagTitle = 
    {
         "370657"
        ,"370658"
        ,"370659"
        ,"370660"
    };
    /// <summary>
    /// Two keys, indexes 0 and 1. OnOrOff, OnOrOff3 and OnOrOff2 each have two slots but hold six
    /// different digit strings, so the three arrays resolve to different texts.
    /// </summary>
    public static string[] OnOrOff =
    {
         "370661"
        ,"370662"
    };
    /// <summary>
    /// Two keys, indexes 0 and 1. This array is declared before OnOrOff2, but order matters here
    /// only for readers; none of these initializers refers to another field.
    /// </summary>
    public static string[] OnOrOff3 =
    {
         "370663"
        ,"370664"
    };
    /// <summary>
    /// Two keys, indexes 0 and 1.
    /// </summary>
    public static string[] OnOrOff2 =
    {
         "370665"
        ,"370666"
    };
    /// <summary>
    /// Scalar keys. CurrLv and CurrentLv are separate fields with separate digit strings.
    /// </summary>
    public static string CardInfo_Detial = "370667";
    public static string ClickForDetial = "370668";
    public static string NowZhaoMuling = "370669";
    public static string OneKeytoDel = "370670";
    public static string Requisition = "370671";
    public static string BasicProperties = "370672";
    public static string GiftBox = "370673";
    public static string CurrLv = "370674";
    public static string CurrentLv = "370675";
    public static string CampOpenLvToUnLockArmy = "370676";
    public static string CardArmyTip = "370677";
    public static string MonthAddTip = "370678";
    
    
    /// <summary>
    /// NextRefreshTime differs from the earlier NextRefreshtime only in letter case. S treats them
    /// as two different names and returns different digit strings.
    /// </summary>
    public static string NextRefreshTime = "370679";
    public static string NextRefreshTime2 = "370680";
    public static string WaiteForSeconds = "370681";
    public static string verifyRefresh = "370682";
    public static string verifyRefresh2 = "370683";

    /// <summary>
    /// Scalar keys. buttonNormal and buttonGray hold digit keys, and only `_` turns them into text.
    /// </summary>
    public static string TaskListBtnGet = "370684";
    public static string TaskListBtnGo = "370685";
    public static string TaskListBtnBuy = "370686";
    public static string TaskBoxClose = "370687";
    public static string TaskBoxOpen = "370688";
    public static string buttonNormal = "370689";
    public static string TaskGoBtnNormal = "370690";
    public static string buttonGray = "370691";
    public static string taskGoal = "370692";
    public static string taskProcess = "370693";
    public static string ExtreGain = "370694";
    public static string CityBlood = "370695";
    public static string CityAttack = "370696";
    public static string CoinSpeed = "370697";
    public static string CoinCapacity = "370698";
    public static string CoinSpeed2 = "370699";
    public static string CoinCapacity2 = "370700";
    public static string LevelString = "370701";
    public static string YinKuLevelLess = "370702";
    public static string JuXianLevelLess = "370703";
    public static string ResourceLess = "370704";
    public static string YinKuIsMaxLV = "370705";
    public static string YinKuInfoTitle = "370706";
    public static string MainCityInfoTitle = "370707";
    public static string NowShiCai = "370708";
    public static string FengDiUpTitle = "370709";
    public static string LevelUpTo = "370710";
    public static string UpLevel = "370711";
    public static string Use = "370712";
    public static string GuardInfo = "370713";
    public static string YinKuInfoTip = "370714";
    public static string MainCityInfoTip = "370715";
    public static string MainCityNowExp = "370716";
    /// <summary>
    /// Four FengDi...Name keys stored as scalars. Code that wants them indexed must gather them
    /// itself.
    /// </summary>
    public static string FengDiMainCityName = "370717";
    public static string FengDiYinKuName = "370718";
    public static string FengDiJuXianName = "370719";
    public static string FengDiJunXieName = "370720";
    public static string FengdiTitle = "370721";
    public static string FuChouSuccess = "370722";
    public static string JuXianZhuangCapacity = "370723";
    public static string ShiChaiCur = "370724";
    public static string ExploreLeftCount = "370725";
    public static string ExploreRefreshTime = "370726";
    public static string AgainRechrge = "370727";
    public static string FengDiZaiTan = "370728";
    public static string FengDiTiaoZhan = "370729";
    public static string FengDiTiaoZhanAgain = "370730";
    public static string BeginTiaoZhan = "370731";
    public static string FengDiJuXianZhuangRefresh = "370732";
    public static string FengDiHuoDe = "370733";
    public static string FengDiKeHuoDe = "370734";
    /// <summary>
    /// OneStar, TwoStar and threeStar differ in casing. S needs each name exactly as declared.
    /// </summary>
    public static string OneStar = "370735";
    public static string TwoStar = "370736";
    public static string threeStar = "370737";
    public static string remainDay = "370738";
    public static string mailFullTip = "370739";
    public static string fengdiRefreshCost = "370740";
    public static string fengdiRefreshTanCuoTimesCost = "370741";
    public static string ActivateGift = "370742";
    public static string ActivateTip = "370743";
    public static string FengDiRefreshCountOver = "370744";
    public static string FengDiTanSuoLv = "370745";
    public static string FengDiTanSuoTimesOver = "370746";
    public static string FengDiCunTanSuo = "370747";
    public static string FengDiXianTanSuo = "370748";
    public static string FengDiZouTanSuo = "370749";
    public static string FengDiTanSuo = "370750";
    public static string BuyCardsRarity = "370751";
    public static string NextCountToOrangeCardTip = "370752";
    public static string CopyOpenLevel = "370753";
    public static string ShortcutBuyCount = "370754";
    public static string ShortBuyCount = "370755";
    public static string ShortBuyCountCardGroup = "370756";
    public static string ShortBuyCountLess = "370757";
    public static string CardGroupShortBuyCountLess = "370758";
    public static string FengDiWaring = "370759";
    public static string ResourceLessTip = "370760";
    public static string LiangCaoLessTip = "370761";
    public static string SoulLessTip = "370762";
    public static string TongQianLessTip = "370763";
    public static string MailBoxTip = "370764";
    public static string Get = "370765";
    public static string HistoricalChallenge = "370766";
    /// <summary>
    /// The MainCityInfo group holds scalar keys. Each resolves independently through `_`.
    /// </summary>
    public static string MainCityInfoTongQian = "370767";
    public static string MainCityInfoYingZaiAtk = "370768";
    public static string MainCityInfoYingZaiDefense = "370769";
    public static string MainCityInfoproduceRate = "370770";
    public static string MainCityInfoChongCheNum = "370771";
    public static string MainCityInfoJianTaNum = "370772";
    public static string MainCityInfoStone = "370773";
    public static string MainCityInfoRoleName = "370774";
    public static string MainCityInfopanleTitle = "370775";
    public static string explore = "370776";
    public static string TongGuanLiuYan = "370777";
    public static string ClickContinue = "370778";
    public static string FuBenNextTip = "370779";
    public static string UpPower = "370780";
    public static string BattleAgain = "370781";
    public static string BattleNext = "370782";
    public static string PingLun = "370783";
    public static string TongguanLiuYanLV = "370784";
    public static string PinLunFiled = "370785";
    public static string PinLunCountOver = "370786";
    public static string LookMore = "370787";
    public static string TongGuanLiuYanDefaultText = "370788";
    public static string NoHaveMore = "370789";
    /// <summary>
    /// Five keys, indexes 0 to 4, on one line.
    /// </summary>
    public static string[] FenJieTip = {"370790", "370791", "370792", "370793", "370794"};
    public static string RankGuardTime = "370795";
    public static string RankGuardTip = "370796";
    public static string CDRank = "370797";
    public static string CDRankRrotect = "370798";
    public static string BossDetail = "370799";
    public static string BossGetBody = "370800";
    public static string AtckRank = "370801";
    public static string GetAward = "370802";
    public static string BossBlood = "370803";
    public static string ChallengeCoolTime = "370804";
    public static string BossRoleAtckRankAtck = "370805";
    public static string BossHasBeKilled = "370806";
    public static string MyAtkRank = "370807";
    /// <summary>
    /// Two keys, indexes 0 and 1.
    /// </summary>
    public static string[] ServerSymbol = {"370808", "370809"};
    /// <summary>
    /// Three keys, indexes 0 to 2. The values are digit strings like every other array here, and
    /// `_` resolves them the same way.
    /// </summary>
    public static string[] ServerStatusSpriteName = {"370810", "370811", "370812"};
    public static string campTip = "370813";
    public static string TurnOnVolumnTip = "370814";
    public static string mailBoxCountTip = "370815";
    public static string KillBossTip = "370816";
    public static string CardGroup = "370817";
    /// <summary>
    /// Ten keys, indexes 0 to 9. ChineseNum[10] throws IndexOutOfRangeException, so a caller
    /// indexing by a number must keep it within 0 to 9.
    /// </summary>
    public static string[] ChineseNum = {"370818", "370819", "370820", "370821", "370822", "370823", "370824", "370825", "370826", "370827"};
    public static string CardGroupHasNoCards = "370828";
    public static string GuardCardGroupTip = "370829";
    public static string CardGroupForamtion = "370830";
    public static string TodayRank = "370831";
    public static string YestodayRank = "370832";
    public static string TodayRankResult = "370833";
    public static string TodayTiaoZhanTimes = "370834";
    public static string DefenseNum = "370835";
    public static string TodayBestDefenseNum = "370836";
    public static string BeginDefense = "370837";
    public static string FreeReSet = "370838";
    public static string YuanBaoReSet = "370839";
    public static string EndlessNewResetCountTip = "370840";
    public static string EndlessNewResetTipNoCount = "370841";
    public static string DefenseJG = "370842";
    public static string GoArmy = "370843";
    public static string RestTime = "370844";
    /// <summary>
    /// The top... and bottom... keys are plain scalars. They are not grouped into arrays, so each
    /// is resolved on its own.
    /// </summary>
    public static string topTipTitle = "370845";
    public static string topTipInstruction = "370846";
    public static string topRelive = "370847";
    public static string topReliveTimes = "370848";
    public static string topAddHeroBtnLabel = "370849";
    public static string bottomTipTitle = "370851";
    public static string DiedHero = "370852";
    public static string bottomTipInstruction = "370853";
    public static string bottomDefenseNums = "370854";
    public static string FuHuoCost = "370855";
    public static string bottomCardGroupTitle = "370856";
    public static string VIP = "370857";
    public static string award = "370858";
    public static string HaveChuangGUan = "370859";
    public static string KaiQiBaoXiang = "370860";
    public static string ModiFyGroupNameTip = "370861";
    public static string LabelCountNotCurrect = "370862";
    public static string ModiFyGroupNameSame = "370863";
    public static string EndLess_sameName = "370864";
    public static string EndLess_LvLimit = "370865";
    public static string BtnGoTo = "370866";
    public static string BtnHasFinished = "370867";
    public static string EndLessReminderBattle = "370868";
    public static string ActivityNotInTime = "370869";
    public static string ActivityBeginTime = "370870";
    public static string ActivityHasAllGet = "370871";
    public static string ActivityHasSignToday = "370872";
    public static string ActivityColorEggNone = "370873";
    public static string GainColorEgg = "370874";
    public static string ColorEggTitle = "370875";
    public static string Leave = "370876";
    public static string HasDefense = "370877";
    public static string killNum = "370878";
    public static string Exp = "370879";
    public static string CostTime = "370880";
    public static string CostTime2 = "370881";
    public static string PassLevel = "370882";
    public static string Return = "370883";
    public static string WinReturn = "370884";
    public static string GoBattle = "370885";
    public static string HasGetAwardTitile = "370886";
    public static string HasGetAwardTip = "370887";
    public static string NormalLevel = "370888";
    public static string EliteLevel = "370889";
    public static string NoSetCardGroup = "370890";
    public static string NoFuHuoTimes = "370891";
    public static string RechargeReturnRate = "370892";
    public static string RechargeReturnValue = "370893";
    public static string RechargeReturnLeftCount = "370894";
    public static string RechargeReturnCharge = "370895";
    public static string RechargeReturnTitle = "370896";
    public static string CostNumEveryFuHe = "370897";
    public static string FuHuoTiShi = "370898";
    public static string FuhuoCostDaoBiReminder = "370899";
    public static string FuHuoReminder = "370900";
    public static string FuBenIsLocked = "370901";
    public static string BattleIsLocked = "370902";
    public static string WujinDesc = "370903";
    public static string EndLessNoDefenseNum = "370904";
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] EndlessStory = {"370905", "370906", "370907"};
    public static string RechargeMonthTip = "370908";
    public static string EndLessTiBuCaoZuoReminder = "370909";
    public static string EndLessDiedCaoZuoReminder = "370910";
    public static string ZhengZhan = "370911";
    public static string OneKeyGoBattle = "370912";
    public static string OneKeyToUp = "370913";
    public static string HasGoBattle = "370914";
    public static string DeadNum = "370915";
    public static string DefenseNum_KuoFu = "370916";
    public static string UpAllVipLv = "370917";
    public static string SlotIsFull = "370918";
    public static string OneKeyCanZhanSuccess = "370919";
    public static string OneKeyCanZhanNoCard = "370920";
    public static string BattleReminder = "370921";
    public static string TotalCostTitle = "370922";
    public static string LimitTotalRechargeTitle = "370923";
    public static string InChangeCardStateTip1 = "370924";
    public static string InChangeCardStateTip2 = "370925";
    public static string Boss = "370926";
    public static string EndlessTodayRankKillnum = "370927";
    public static string CardBagActivityTip = "370928";
    public static string HasGot = "370929";
    public static string TipEndlessNotFinish = "370930";
    public static string EndlessBottleNum = "370931";
    /// <summary>
    /// The Arena group is a long run of scalar keys. Reading one has no effect on any other field.
    /// </summary>
    public static string ArenaEnterBtn = "370932";
    public static string ArenaCurrentRank = "370933";
    public static string ArenaVictoryPoints = "370934";
    public static string ArenaFindRival = "370935";
    public static string ArenaBattlelog = "370936";
    public static string ArenaDefensiveFormation = "370937";
    public static string ArenaShop = "370938";
    public static string ArenaFindRivalTip = "370939";
    public static string ArenaRankTitle = "370940";
    public static string ArenaMostKingRankTitle = "370941";
    public static string ArenaRankProTitle = "370942";
    public static string ArenaRankProTitle2 = "370943";
    public static string ArenaRankNotProTitle = "370944";
    public static string ArenaEnemyRank = "370945";
    public static string ArenaSelfRank = "370946";
    public static string LoadingEnemy = "370947";
    public static string LoadingSelf = "370948";
    public static string ArenaBattleLogTip = "370949";
    public static string ArenaPromotion = "370950";
    public static string ArenaKaiZhan = "370951";
    public static string ArenaFinalCountdown = "370952";
    public static string ArenaIsReturn = "370953";
    public static string ArenaVictory = "370954";
    public static string ArenaFail = "370955";
    public static string ArenaBattleLogTitle = "370956";
    public static string ArenaBattleLogTitle_NO = "370957";
    public static string ArenaBtnDetails = "370958";
    public static string ArenaNoListTip = "370959";
    public static string ArenaDingjiTip = "370960";
    public static string ArenaPromotionTip = "370961";
    public static string ArenaNOPromotionTip = "370962";
    public static string ArenaVcpointTip = "370963";
    public static string ArenaBeginProTip = "370964";
    public static string ArenajinjiProTip = "370965";
    public static string ArenademotionProTip = "370966";
    public static string ArenadT1 = "370967";
    public static string ArenadT2 = "370968";
    public static string ArenadT3 = "370969";
    public static string ArenaFightTimes = "370970";
    public static string ArenaFightTimesTip = "370971";
    public static string ArenaFightAgain = "370972";
    public static string ArenaVictotyTip = "370973";
    public static string ArenaFinallyDingWeiTip = "370974";
    public static string ArenaFinallyDingWeiDaoTip = "370975";
    public static string ArenaFinallyTelvarelJiCountTip = "370976";
    public static string ArenaFinallyjinjiTip = "370977";
    public static string ArenaFinallyjinjiTip2 = "370978";
    public static string ArenaFinallyJiangJiTip = "370979";
    public static string ArenaFinallyVcPointTip1 = "370980";
    public static string ArenaFinallyVcPointTip2 = "370981";
    public static string ArenaPiPeiTip = "370982";
    public static string ArenaBattleLogJinGongTip = "370983";
    public static string ArenaBattleLogDefensessTip = "370984";
    public static string ArenaInArena = "370985";
    public static string ArenaInterruptCounta = "370986";
    public static string ArenaInterruptCounta2 = "370987";
    public static string NoBossChallengeRecord = "370988";
    public static string Rank = "370989";
    public static string BossRecordTitle = "370990";
    public static string BossRecordTime = "370991";
    public static string DebrisName = "370992";
    public static string BossRecordGetAwardTitle = "370993";
    public static string currentHuFu = "370994";
    public static string currentZH = "370995";
    public static string Refreh = "370996";
    public static string ClickLabel = "370997";
    public static string ChangeOpponent = "370998";
    public static string BeatCompetition = "370999";
    public static string RivalPower = "371000";
    public static string TelvarelJiRankTitle = "371001";
    public static string TelvarelJIRankAwards = "371002";
    /// <summary>
    /// The ShiLi keys that follow are scalars. Several names differ only in case or in a trailing
    /// digit, and S needs the exact one.
    /// </summary>
    public static string CreateShiLiFailed = "371003";
    public static string ShiLiNameHasBeenCreated = "371004";
    public static string CreateShiLiFailed2 = "371005";
    public static string CreateShiLiFailed3 = "371006";
    public static string TipFillShiLiName = "371007";
    public static string ShiLiNameIsTooLong = "371008";
    public static string ShiLiDefaultAnounce = "371009";
    public static string ShiLiCreatorName = "371010";
    public static string ShiLiMember = "371011";
    public static string ShiLiFightValue = "371012";
    public static string ShiLiTotalPeople = "371013";
    public static string ShiLiAnnounce = "371014";
    public static string ShiLiLv = "371015";
    public static string ShiLiMemberLv = "371016";
    public static string ShiliAnnounceCountTip = "371017";
    public static string ShiliAnnonuceTip2 = "371018";
    public static string MemberPeople = "371019";
    public static string ShiLiAGongXian = "371020";
    public static string ShiLiGongXun = "371021";
    public static string ShiLiJob = "371022";
    public static string ShiLiManageJob = "371023";
    public static string NoneRelativeShiLiInfo = "371024";
    public static string ApplyShiLiFailed = "371025";
    public static string CancelApplyShiLiFailed = "371026";
    public static string NotReachApplyTime = "371027";
    public static string SearchTextNone = "371028";
    public static string ShiLiFullMember = "371029";
    public static string SearchStr = "371030";
    public static string CurGongXun = "371031";
    public static string ApplySuccess = "371032";
    public static string CancelApply = "371033";
    public static string ShiLiXianJinSuccess = "371034";
    public static string ShiLiXianJinOnlyOnceED = "371035";
    public static string ShiLiGX = "371036";
    public static string GXDesc = "371037";
    public static string QuitShiLiTip = "371038";
    public static string OperateFailed = "371039";
    public static string OpenNoCheck = "371040";
    public static string CloseNoCheck = "371041";
    public static string AllDisagree = "371042";
    public static string NoOperatePower = "371043";
    public static string NoHaveShiLi = "371044";
    public static string KickOutSLMemberBegin = "371045";
    public static string KickOutSLMemberBegin2 = "371046";
    public static string KickOutSLMemberTip = "371047";
    public static string KickOutSLMemberSuccess = "371048";
    public static string KickOutSLMemberNoPower = "371049";
    public static string KickOutSLMembSuccess = "371050";
    public static string KickOutSLMembRefused = "371051";
    public static string KickOutSLMemberCantBeSelf = "371052";
    public static string KickOutSLMemberCantBeKing = "371053";
    public static string KickOutSLMemberHasIn = "371054";
    public static string KickOutSLMemberTip2 = "371055";
    public static string Agree = "371056";
    public static string Refuse = "371057";
    public static string ModidyShiLiInfoSuccess = "371058";
    public static string ModidyShiLiInfoTip = "371059";
    public static string HasAGood = "371060";
    public static string HasAGood2 = "371061";
    public static string Certain = "371062";
    public static string Cancel = "371063";
    public static string RefreshTime = "371064";
    public static string GongXianLessTip = "371065";
    public static string LessRefreshTimes = "371066";
    public static string NoneRefreshCount = "371067";
    public static string ShiLiPopulaceTotal = "371068";
    public static string NextShuiShou = "371069";
    public static string ThisWeekShuiShou = "371070";
    public static string NextShuiShouTime = "371071";
    public static string LastWeekShiLiShuiShou = "371072";
    public static string LastWeekGongXian = "371073";
    public static string LastWeekGetBouns = "371074";
    public static string Populationflow = "371075";
    public static string TodayFlow = "371076";
    public static string ThisWeekFlow = "371077";
    public static string NoReachGetTime = "371078";
    public static string NoBonus = "371079";
    public static string DayStri = "371080";
    public static string HourStr = "371081";
    public static string NonePopuLation = "371082";
    public static string PopulationFlowTitle = "371083";
    /// <summary>
    /// Five keys, indexes 0 to 4.
    /// </summary>
    public static string[] KickOutSLMemberBtnLabels = {"371084", "371085", "371086", "371087", "371088"};
    public static string LoadingTip = "371089";
    public static string EndlessModelHasChanged = "371090";
    public static string NoBattleCount = "371091";
    public static string SetShiLiManageJob = "371092";
    public static string UnSetShiLiManageJob = "371093";
    public static string UnSetShiLiManageJobTip = "371094";
    public static string NoMemberInShiLi = "371095";
    public static string OnlyKingCanSetManageJob = "371096";
    public static string ManageJobHasBeenSeted = "371097";
    public static string UnSetManageJobTip = "371098";
    public static string ReSet = "371099";
    public static string NeedJunGong = "371100";
    public static string AllJunGong = "371101";
    public static string ShiLiBuFangTitle = "371102";
    public static string ShiLiChuZhengTitle = "371103";
    public static string ShiLiBtnTitleNeizheng = "371104";
    public static string ShiLiBtnTitleZhengBa = "371105";
    public static string ShiLiBtnTitleXiaDi = "371106";
    public static string ShiLiBtnTitleShop = "371107";
    public static string ShiLiBtnTitleFuben = "371108";
    public static string ShiLiBtnTitleGuoKu = "371109";
    public static string ShiLiBuZhenTip = "371110";
    public static string ShiLiGongFaTip = "371111";
    public static string Group = "371112";
    public static string HistoryRel = "371113";
    public static string SysGet = "371114";
    public static string Privilege = "371115";
    public static string SignAwards = "371116";
    /// <summary>
    /// Thirty-six keys, indexes 0 to 35, on one line. With the whole table loaded,
    /// Array(ScenesTitles) returns thirty-six texts. Each key missing from the table shortens the
    /// List by one and shifts every later title down one place.
    /// </summary>
    public static string[] ScenesTitles = {"371117", "371118", "371119", "371120", "371121", "371122", "371123", "371124", "371125", "371126", "371127", "371128", "371129", "371130", "371131", "371132", "371133", "371134", "371135", "371136", "371137", "371138", "371139", "371140", "371141", "371142", "371143", "371144", "371145", "371146", "371147", "371148", "371149", "371150", "371151", "371152"};
    /// <summary>
    /// Five keys, indexes 0 to 4.
    /// </summary>
    public static string[] KillTips = {"371157", "371158", "371159", "371160", "371161"};
    public static string AskForSupport = "371162";
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] ShiliGroupNames = {"371163", "371164", "371165"};
    public static string JumpGuide = "371166";
    public static string AskShiLiSupportTitle = "371200";
    public static string AskShiLiSupportCountry = "371201";
    public static string AskShiLiSupportArmyKind = "371202";
    public static string AskShiLiSupportCardLevel = "371203";
    public static string Search = "371204";
    public static string CreateShiLi = "371205";
    public static string AddShiLi = "371206";
    public static string ChooseFlagTip = "371207";
    public static string ShiliNameRuleTip = "371208";
    public static string ChangeFlagTip = "371209";
    public static string AnnounceTitle = "371210";
    public static string AnnounceRuleTip = "371211";
    public static string ShiliBuild = "371212";
    public static string ShiliMember = "371213";
    public static string MemberCheck = "371214";
    public static string ShiliManage = "371215";
    public static string ConfirmChange = "371216";
    public static string XianJin = "371217";
    public static string ExpValue = "371218";
    public static string ExitShiLi = "371219";
    /// <summary>
    /// The Guide...Step keys are scalars whose names carry step numbers, not array positions. No
    /// array gathers them, so their order here has no effect at runtime.
    /// </summary>
    public static string GuideFirstLevelStep1 = "371220";
    public static string GuideFirstLevelStep2 = "371221";
    public static string GuideFirstLevelStep3 = "371222";
    public static string GuideFirstLevelStep4 = "371223";
    public static string GuideShopStep1 = "371224";
    public static string GuideShopStep4 = "371225";
    public static string GuideShopStep5 = "371226";
    public static string GuideDevelopStep1 = "371227";
    public static string GuideDevelopStep2 = "371228";
    public static string GuideDevelopStep3 = "371229";
    public static string GuideRebirthStep1 = "371230";
    public static string GuideRebirthStep2 = "371231";
    public static string GuideUpSkillStep1 = "371232";
    public static string GuideUpSkillStep2 = "371233";
    public static string GuideMeltStep1 = "371234";
    public static string GuideMeltStep3 = "371235";
    public static string GuideFiefStep1 = "371236";
    public static string GuideFiefStep2 = "371237";
    public static string GuideElite = "371238";
    public static string GuideFuJiangStep1 = "371239";
    public static string GuideFuJiangStep2 = "371240";
    public static string GuideJinNang = "371241";
    public static string GuideLeiTai = "371242";
    public static string GuideRaven = "371243";
    public static string GuideFuBen = "371244";
    public static string GuideEndless = "371245";
    public static string GuideRefreshSkillStep1 = "371246";
    public static string GuideRefreshSkillStep2 = "371247";
    public static string GuideSweep = "371248";
    public static string GuideGuaJi = "371249";
    public static string GuideStartBattleStep1 = "371250";
    public static string GuideStartBattleStep2 = "371251";
    public static string GuideSkill = "371252";
    public static string GuideArmyKindStep1 = "371253";
    public static string GuideArmyKindStep2 = "371254";
    public static string GuideArmyKindStep3 = "371255";
    public static string GuideNextLevel = "371256";
    public static string GuideStarBox = "371257";
    public static string GuideBattleSpeed = "371258";
    public static string GuideBattleAuto = "371259";
    public static string GuideNewFiefStep1 = "371260";
    public static string GuideNewFiefStep2 = "371261";
    public static string GuideNewFiefStep3 = "371262";
    public static string GuideJunShi = "371263";
    public static string ShiLiAskSupportTip = "371264";
    public static string FirstPlotBegin = "371265";
    public static string FirstPlotStep1 = "371266";
    public static string FirstPlotStep2 = "371267";
    public static string FirstPlotStep3 = "371268";
    public static string FirstPlotStep4 = "371269";
    public static string FirstPlotStep5 = "371270";
    public static string FirstPlotStep6 = "371271";
    public static string FirstPlotStep7 = "371272";
    public static string JumpGuideTip = "371273";
    public static string TipTitle = "371274";
    public static string SceneShiLiSupportFriends = "371275";
    public static string ShiliSupportFriendsAwards = "371276";
    public static string ShiliSupportFriendsRarity = "371277";
    public static string ShiliSupportFriendsLevel = "371278";
    public static string ShiliSupportFriendsRebirthTime = "371279";
    public static string ShiLiSupport = "371280";
    public static string ShiLiSupportTitle = "371281";
    public static string ShiLiSlotOpenLv = "371282";
    public static string ShiLiSlotOpenLvTip = "371283";
    public static string ShiliSupportFailed1 = "371284";
    public static string ShiLiYJGroupTip = "371285";
    public static string TotalAwards = "371286";
    public static string YjIng = "371287";
    public static string RequestZhiyuan = "371288";
    public static string YjGroupTip = "371289";
    public static string YjGount = "371290";
    public static string ShiliSupportFailed2 = "371291";
    public static string ShiliSupportFailed3 = "371292";
    public static string ShiliSupportFailed4 = "371293";
    public static string ShiliSupportFailed5 = "371294";
    public static string ShiliSupportFailed6 = "371295";
    public static string ShiliSupportFailed7 = "371296";
    public static string ShiliSupportFailed8 = "371297";
    public static string ShiliSupportFailedSuccess = "371298";
    public static string SupportIngTip = "371299";
    public static string SupportCountTime = "371300";
    public static string SupportTitle = "371301";
    public static string SupportCountTime2 = "371302";
    public static string AskSupportFailed2 = "371303";
    public static string ShiLiSignTip = "371304";
    public static string ShiLiSignTitle = "371305";
    public static string ShiLiSignCount = "371306";
    public static string ShiLiSignTip2 = "371307";
    public static string ShiLiSignTip3 = "371308";
    public static string ShiLiSignTip4 = "371309";
    public static string ShiLiSignTip5 = "371310";
    public static string GuideShiLi = "371311";
    public static string YuanJunCount = "371312";
    public static string DuiHuan = "371313";
    public static string ShiLiTaofaTip = "371314";
    public static string ShiLiTaofaTip2 = "371315";
    public static string ShiLiTaofaTip3 = "371316";
    public static string YjToOtherCantBeMaterialCard = "371317";
    public static string ShiliGroupCardCantBeMaterialCard = "371318";
    public static string AskSupportDefaultText = "371319";
    public static string NeedShiLiLv = "371320";
    public static string SlideCardTip1 = "371321";
    public static string SlideCardTip2 = "371322";
    public static string ShortcutBuyCountGe = "371323";
    public static string ShiliSupportFailed9 = "371324";
    public static string AutoSkillLabel = "371325";
    public static string ShouDongSkillLabel = "371326";
    public static string GuideJiaoChang = "371327";
    public static string ReplayBtnLable = "371328";
    public static string NoReplayTip = "371329";
    public static string RankTitlesLevel = "371330";
    public static string RankTitlesFight = "371331";
    public static string RankTitlesShiliGongXian = "371332";
    public static string RankTitlesShiliPeople = "371333";
    public static string RankTip1 = "371334";
    public static string RankTip2 = "371335";
    public static string RankTip3 = "371336";
    public static string RankTip4 = "371337";
    public static string RankTip5 = "371338";
    public static string RankTip6 = "371339";
    public static string TotalGongXian = "371340";
    public static string TotalPeople = "371341";
    public static string None = "371342";
    public static string LogonWaitLineTitle = "371343";
    public static string ServerTitle = "371344";
    public static string WaitLineTip1 = "371345";
    public static string WaitLineTip2 = "371346";
    public static string ExitWait = "371347";
    public static string WaitLineTip3 = "371348";
    /// <summary>
    /// ChatTime1 to ChatTime5 are separate fields, with MeltTipFliter placed between ChatTime4 and
    /// ChatTime5. Declaration order has no effect at runtime because no initializer refers to these
    /// fields.
    /// </summary>
    public static string ChatTime1 = "371349";
    public static string ChatTime2 = "371350";
    public static string ChatTime3 = "371351";
    public static string ChatTime4 = "371352";
    public static string MeltTipFliter = "371353";
    public static string ChatTime5 = "371354";
    public static string RechargePleaseWait = "371355";
    public static string RechargePushSuccess = "371356";
    public static string ServerTitleTip = "371357";
    public static string ChangeServerTip = "371358";
    public static string GooglePlusLogin = "371359";
    public static string AccountLogin = "371360";
    public static string SkillIconCD = "371361";
    public static string SecondsTip = "371362";
    public static string LeiTaiTianTiTip = "371363";
    public static string ExtraTitle = "371364";
    public static string EndlessJianGevictoryTip = "371365";
    public static string ShiliLevelTitle = "371366";
    public static string ShenJiangLingExpTitle = "371367";
    public static string GetShenJiangLingDesc = "371368";
    public static string ShenJiangLingCountTip = "371369";
    public static string RefreshSkillNomal = "371370";
    public static string RefreshSkillSpecial = "371371";
    public static string RefreshSkillSpecialTitle = "371372";
    public static string RefreshSkillNomalTitle = "371373";
    public static string RefreshSkillNomal2 = "371374";
    public static string UpAtiveSkillNomal = "371375";
    public static string UpAtiveSkillNomal2 = "371376";
    public static string UpAtiveSkillJueXing = "371377";
    public static string Effect = "371378";
    public static string NextLevel = "371379";
    public static string GoToSpecialRefreshSkill = "371380";
    public static string GoToNomalRefreshSkill = "371381";
    public static string GuideFengDiNew1 = "371382";
    public static string GuideFengDiNew2 = "371383";
    public static string GuideFengDiNew3 = "371384";
    public static string GuideFengDiNew4 = "371385";
    public static string GuideFengDiNew5 = "371386";
    public static string GoToNomalUpSkill = "371387";
    public static string GoToJueXingSkill = "371388";
    public static string GuideDevelopStep4 = "371389";
    public static string Level = "371390";
    public static string DeleteEmail = "371391";
    public static string NewBoss = "371392";
    public static string NoEnemy = "371393";
    /// <summary>
    /// Two keys, indexes 0 and 1.
    /// </summary>
    public static string[] FirstPlotNickName = {"371394", "371395"};
    /// <summary>
    /// Seven keys, indexes 0 to 6.
    /// </summary>
    public static string[] FirstPlotAudioName = {"371396", "371397", "371398", "371399", "382000", "382001", "382003"};
    /// <summary>
    /// Four keys, indexes 0 to 3. The Guide...AName arrays below vary in length from one to three
    /// entries.
    /// </summary>
    public static string[] GuideFirstAName = {"382004", "382005", "382006", "382007"};
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] GuideShopAName = {"382008", "382009", "382010"};
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] GuideDevelopAName = {"382011", "382012", "382013"};
    /// <summary>
    /// From here to GuideBattleSpeedAName, most arrays hold a single key. Only index 0 is valid in
    /// them, and Array over one returns a List of zero or one item.
    /// </summary>
    public static string[] GuideRebirthAName = {"382014"};
    public static string[] GuideUpAkillAName = {"382015"};
    public static string[] GuideMeltAName = {"382016", "382017"};
    public static string[] GuideFiefAName = {"382018"};
    public static string[] GuideBEliteAName = {"382019"};
    public static string[] GuideFuJiangAName = {"382020"};
    public static string[] GuideJinNangAName = {"382021"};
    public static string[] GuideLeiTaiAName = {"382022"};
    public static string[] GuideRavenAName = {"382023"};
    public static string[] GuideFuBenAName = {"382024"};
    public static string[] GuideEndlessAName = {"382025"};
    public static string[] GuideRefreshSkillAName = {"382026"};
    public static string[] GuideSweepAName = {"382027"};
    /// <summary>
    /// Two keys, indexes 0 and 1, unlike the one-entry arrays around it.
    /// </summary>
    public static string[] GuideBattleAName = {"382028", "382029"};
    public static string[] GuideSkillAName = {"382030"};
    public static string[] GuideArmyAName = {"382031"};
    public static string[] GuideNextLevelAName = {"382032"};
    public static string[] GuideBoxAName = {"382033"};
    public static string[] GuideAutoAName = {"382034"};
    public static string[] GuideBattleSpeedAName = {"382035"};
    public static string ElnoLinLogonFailedTip = "382036";
    public static string ElnoLinLogonFailedRetry = "382037";
    public static string ExitGame2 = "382038";
    public static string ElnoLinLogonInitFailExitGame = "382039";
    public static string ElnoLinLogonFailExitGame = "382040";
    public static string CurrOwn = "382041";
    public static string QCGuanWang = "382042";
    public static string QcGameBlog = "382043";
    public static string LuckyAward = "382044";
    public static string hasDuiHuan = "382045";
    public static string goToMelt = "382046";
    public static string mailHasGet = "382047";
    public static string mailHasNotGet = "382048";
    public static string mailLeftDay = "382049";
    /// <summary>
    /// A scalar key, separate from the FirstPlotAudioName array above. Changing it does not touch
    /// that array.
    /// </summary>
    public static string FirstPlotAudioName1 = "382056";
    public static string RefreshTip = "382057";
    public static string RefreshTip2 = "382058";
    public static string PassiveSkillEffect = "382059";
    public static string NextOpen = "382060";
    public static string GuideToPingLun1 = "382061";
    public static string GuideToPingLun2 = "382062";
    public static string GuideToPingLun3 = "382063";
    public static string GuidePingLun4 = "382064";
    public static string QieCuoTip1 = "382065";
    public static string NextOpen2 = "382066";
    public static string KuaFuBtnTitles = "382067";
    public static string KuaFuPeocessTitles = "382068";
    public static string CardShopTip = "382069";
    public static string KuaFuChooseCardTip = "382070";
    public static string KF_HasChooesdCardsCount = "382071";
    public static string KF_ChooseCardTitle = "382072";
    public static string KF_CC_Preview = "382073";
    public static string KF_ShortCutGroup = "382074";
    public static string KF_UnShortCutCC = "382075";
    public static string Finish = "382076";
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] KuaFuGroupNames = {"382077", "382078", "382079"};
    public static string KuaFuCCHasCardInAreaTip = "382080";
    public static string KuaFuCCHasCardIsFull = "382081";
    public static string KuaFuBiSaiKaZu = "382082";
    public static string BoxHasGet = "382083";
    public static string KuaFu_NoChoosedCards = "382084";
    public static string KuaFu_TipChooseCard = "382085";
    public static string KfJp_seat = "382086";
    public static string KfJp_tempCost = "382087";
    public static string KfJp_currRank = "382088";
    public static string KfJp_desc = "382089";
    public static string KfJp_player = "382090";
    public static string KfJp_titleCost = "382091";
    public static string KfJp_btnTitle = "382092";
    public static string KfJp_btnTitle2 = "382093";
    public static string KfJp_tempCostTip = "382094";
    public static string InputStringIsTooLongTip = "382095";
    public static string NicNameTitle = "382096";
    public static string ShiliNameTitle = "382097";
    public static string ShiliXuanYanTitle = "382098";
    public static string ShiliGongGaoTitle = "382099";
    public static string TongGuanLiuYanTitle = "382100";
    public static string ChatTitle2 = "382101";
    public static string InputStringIsNullTip = "382102";
    public static string TelvarelCai = "382103";
    public static string KuaFuTelvarelCaitip = "382104";
    public static string KuafuChCards = "382105";
    public static string KuaFuCardhasbeenUsed = "382106";
    public static string Waiting = "382107";
    public static string LastArenaRank = "382108";
    public static string GetCanSaiZige = "382109";
    public static string EndTime = "382110";
    public static string SaoDangInFo = "382111";
    public static string EndSaoDangTip = "382112";
    public static string SaoDangNoLiangCao = "382113";
    public static string GroupTiaoZheng = "382114";
    public static string CheckTelvarelPaiDesc = "382115";
    public static string TelvarelPairank = "382117";
    public static string CheckFenzu = "382118";
    public static string CheckSaiKuang = "382119";
    public static string NickNameError = "382120";
    public static string AddForceForBaMen = "382121";
    public static string AddHPForBaMen = "382122";
    public static string KFRank = "382123";
    public static string WelcomeEnterJuesai = "382124";
    public static string KuaFuSaiKuangTitle = "382125";
    public static string CantEnterKuaFu = "382126";
    public static string TelvarelCaiChooseTip = "382127";
    public static string KFIsEndingBaoMing = "382128";
    public static string NextStep = "382129";
    public static string ShortcutChoose = "382130";
    public static string NoSkillToJinglian = "382131";
    public static string ShortcutGroupGroup = "382132";
    public static string ShortcutTip = "382133";
    public static string KFNullGroupTip = "382134";
    public static string NotCanSai = "382135";
    public static string TelvarelPaiIng = "382136";
    public static string NullGroup = "382137";
    public static string KFJueSaiTip = "382138";
    public static string KFBattleNoEnemy = "382139";
    public static string KFBattleNoSelfGroup = "382140";
    public static string MRTMoveTip1 = "382141";
    public static string MRTMoveTip2 = "382142";
    public static string NewBattleTurn = "382143";
    public static string CurrScore = "382144";
    public static string BestScore = "382145";
    public static string Champion = "382146";
    public static string ZhuJiangForOther = "382147";
    public static string MingRenTang = "382148";
    public static string MRTClickTip = "382149";
    public static string MRTTitle = "382150";
    public static string JinGong_victory = "382151";
    public static string JinGong_failed = "382152";
    public static string JinGong = "382153";
    public static string NoKuaFuRecord = "382154";
    public static string GuanJunJiYu = "382155";
    public static string GuNJunJiYuDefault = "382156";
    public static string Jie = "382157";
    public static string NoBattleDetail = "382158";
    public static string FinishBaoMing = "382159";
    public static string HasEnd = "382160";
    public static string TimeToNextExpired = "382161";
    public static string KFXiu = "382162";
    public static string KF_MRTdesc = "382163";
    public static string JueSai = "382164";
    public static string Chalange = "382165";
    public static string MRTNoChampineTip = "382166";
    public static string KuaFuSaiKuang = "382167";
    public static string ModifyNickName = "382168";
    public static string NoMidify = "382169";
    public static string ModifySuccess = "382170";
    public static string TipModifyName = "382171";
    public static string ModifyFreeTime = "382172";
    /// <summary>
    /// Twenty slots, indexes 0 to 19, some holding string.Empty instead of a key. For those, `_`
    /// returns string.Empty at once without touching the table or logging. Index 1 holds a key and
    /// resolves normally.
    /// </summary>
    public static string[] BattleTypeName = {string.Empty, "382173", string.Empty, string.Empty, string.Empty, "382177", "382178", string.Empty, "382180", "382181", "382182", string.Empty, "382184", "382185", "382186", "382187", string.Empty, "382189", "382190", "382191"};
    public static string RedCampVictory = "382200";
    public static string BlueCampVictoy = "382201";
    public static string EquipMent = "382202";
    public static string SkillCdTitle2 = "382203";
    public static string CannotCreateNew = "382204";
    public static string UnLoad = "382205";
    public static string NoEquip = "382206";
    public static string EquipStore = "382207";
    public static string Change = "382208";
    public static string AlreadyEquipConfirm = "382209";
    public static string EquipedBy = "382210";
    public static string HasEquipCurrent = "382211";
    public static string EquipTypeTitle = "382212";
    public static string EquipRarity = "382213";
    public static string EquipProperty = "382214";
    public static string EquipStatus = "382215";
    public static string EquipALl = "382216";
    public static string EquipPropertys = "382217";
    public static string EquipUsed = "382218";
    public static string EquipNotUsed = "382219";
    public static string EquipCompound = "382220";
    public static string EquipDebrisLess = "382221";
    public static string BaoJiPer = "382222";
    public static string EquipCountUpperLimit = "382223";
    public static string GuideEquipStep1 = "382224";
    public static string GuideEquipStep2 = "382225";
    public static string TaskListHangUp = "382226";
    public static string EquipHangUp = "382227";
    public static string ChooseCard = "382228";
    public static string TaskTime = "382229";
    public static string TaskShouYiTitle = "382230";
    public static string ChooseType = "382231";
    public static string TaskAddTitle = "382232";
    public static string TaskAddDesc = "382233";
    public static string GetAwardTitle = "382234";
    public static string UnLockTask = "382235";
    public static string BeginTask = "382236";
    public static string ChooseFast = "382237";
    public static string ChooseEquipTypeTip = "382238";
    public static string ChangeEquipTip = "382239";
    public static string NeedCardStar = "382240";
    public static string ShouYi = "382241";
    public static string TimeSub = "382242";
    public static string FightFirst = "382243";
    public static string GroupFirst = "382244";
    public static string CardFirst = "382245";
    public static string BeginTaskSuccess = "382246";
    public static string BeginTaskErr_1 = "382247";
    public static string BeginTaskErr_2 = "382248";
    public static string TaskNotEnd = "382249";
    public static string TaskHasUnLock_1 = "382250";
    public static string TaskHasUnLock_2 = "382251";
    public static string BeginTaskErr_3 = "382252";
    public static string UnLockVipTitle = "382253";
    public static string QuicklyFinish = "382254";
    public static string OpenDay = "382255";
    public static string LeftTime = "382256";
    public static string OtherFirst = "382257";
    public static string IsLock = "382258";
    public static string CanStart = "382259";
    public static string CanGetAwards = "382260";
    public static string GuideEquipNewStep1 = "382261";
    public static string GuideEquipNewStep2 = "382262";
    public static string GuideEquipNewStep3 = "382263";
    public static string GuideEquipNewStep4 = "382264";
    public static string GuideEquipNewStep5 = "382265";
    public static string GuideEquipNewStep6 = "382266";
    public static string KFTimeTip1 = "382267";
    public static string KfTimeTip2 = "382268";
    public static string KfTipTitle3 = "382269";
    /// <summary>
    /// Scalar keys. Their digit strings do not follow the order of the declarations around them,
    /// and `_` looks up only the value.
    /// </summary>
    public static string AgreeBtnStr = "371400";
    public static string DisagreeBtnStr = "371401";
    public static string GuoKuExplation = "371402";
    public static string PopulationStr = "371403";
    public static string PopulationFlowYunit = "371404";
    public static string TaoFaBtnStr = "371405";
    public static string ChangeBtnStr = "371406";
    public static string ExplationStr = "371407";
    public static string ShiLiAskSupportSuccess = "371408";
    public static string EnemyTaofaInfo = "371409";
    public static string ShiLiLastTaoFaFail = "371410";
    public static string ChooseTaoFaMemberExplation = "371411";
    public static string AlreadyZhuShouConfirm = "371412";
    /// <summary>
    /// Four keys, indexes 0 to 3.
    /// </summary>
    public static string[] BuFangDoors = {"371413", "371414", "371415", "371416"};
    public static string NoneArmyInDoor = "371417";
    /// <summary>
    /// Four keys, indexes 0 to 3.
    /// </summary>
    public static string[] TimeUnit = {"371418", "371419", "371420", "371421"};
    public static string ExpectGetBonus = "371422";
    public static string NoneMatchedShili = "371423";
    public static string MemberNoInShili = "371424";
    public static string EnemyDefendArmy = "371425";
    public static string SelfAttackArmy = "371426";
    public static string CityStr = "371427";
    public static string TaofaBtnStr = "371428";
    public static string FightPower = "371429";
    public static string CommonAwardExplain = "371430";
    public static string ShiliAwardExplain = "371431";
    public static string ContinueTaofaTip = "371432";
    public static string ContinueTaofaBtnStr = "371433";
    public static string CancelTaofaBtnStr = "371434";
    public static string NoneTaofaLing = "371435";
    public static string NoAllGroupHasCard = "371436";
    public static string InTaofaFight = "371437";
    public static string EnemyShiLiNone = "371438";
    public static string InProtectTime = "371439";
    public static string NoneTaofaMemberInShili = "371440";
    public static string NoneHistoryRel = "371441";
    public static string CurentStr = "371442";
    public static string NoApplyShiliInfo = "371443";
    public static string ProtectTimeTip = "371444";
    public static string CountProtectTime = "371445";
    public static string InProtect = "371446";
    public static string PreventFightTitle = "371447";
    public static string PreventFightTime = "371448";
    public static string PeopleStrWithSpace = "371449";
    public static string Hourstr = "371450";
    public static string BuyPreventTimeTip = "371451";
    public static string OtherPayBtnStr = "371452";
    public static string BuyCountStr = "371453";
    public static string LimitTimeBuyTip = "371454";
    public static string NoLimitBuyCountTip = "371455";
    public static string AlreadyGotBox = "371456";
    public static string GotLimitBuyAwardTitle = "371457";
    /// <summary>
    /// Four keys, indexes 0 to 3.
    /// </summary>
    public static string[] BoxesNameStr = {"371458", "371459", "371460", "371461"};
    public static string RedFightCapacity = "371600";
    public static string BlueFightCapacity = "371601";
    public static string ReplayTitle = "371602";
    public static string JinNangCount = "371800";
    public static string JinNangTip = "371802";
    public static string YuanFen = "371803";
    public static string StoryTitle = "371804";
    public static string CurrentSHengWang = "371805";
    public static string ZaiTan = "371806";
    public static string ZaiTanTimes = "371807";
    /// <summary>
    /// Ten keys, indexes 0 to 9.
    /// </summary>
    public static string[] logonLabels = {"371808", "371809", "371810", "371811", "371822", "371823", "371824", "371825", "371826", "371827"};
    /// <summary>
    /// Two keys, indexes 0 and 1. logonTip2 below has the same length.
    /// </summary>
    public static string[] logonTip1 = {"371828", "371829"};
    public static string[] logonTip2 = {"371830", "371831"};
    public static string Register = "371832";
    /// <summary>
    /// Four keys, indexes 0 to 3. mAbout1, mAbout2 and mAbout3 also hold four each, so one index
    /// from 0 to 3 fits all four arrays.
    /// </summary>
    public static string[] MName = {"371833", "371834", "371835", "371836"};
    public static string[] mAbout1 = {"371837", "371838", "371839", "371840"};
    public static string[] mAbout2 = {"371841", "371842", "371843", "371844"};
    public static string[] mAbout3 = {"371845", "371846", "371847", "371848"};
    public static string telvarelJirefreshTime = "371849";
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] CopyDiffcult = {"371850", "371851", "371852"};
    public static string CampTitle = "371853";
    /// <summary>
    /// Three keys, indexes 0 to 2. cardJobDescreption below has six.
    /// </summary>
    public static string[] cardTypeDescreption = {"371854", "371855", "371856"};
    /// <summary>
    /// Six keys, indexes 0 to 5.
    /// </summary>
    public static string[] cardJobDescreption = {"371857", "371858", "371859", "371860", "371861", "371862"};
    public static string AutoSkill = "371863";
    public static string WuJIang = "371864";
    public static string ChengChi = "371865";
    public static string RankTip = "371866";
    public static string GetWay = "371867";
    public static string Dans = "371868";
    public static string Times = "371869";
    /// <summary>
    /// Six keys, indexes 0 to 5.
    /// </summary>
    public static string[] SystemMes = 
    {
         "371870"
        ,"371871"
        ,"371872"
        ,"371873"
        ,"371874"
        ,"371875"
    };
    /// <summary>
    /// Nine keys, indexes 0 to 8. lstMsg_tz below also has nine, so the two arrays share an index
    /// range.
    /// </summary>
    public static string[] lstMsg_qc = 
    {   "371876"
        ,"371877"
        ,"371878"
        ,"371879"
        ,"371880"
        ,"371881"
        ,"371882"
        ,"371883"
        ,"371884"
    };
    /// <summary>
    /// Nine keys, indexes 0 to 8.
    /// </summary>
    public static string[] lstMsg_tz =
    {
         "371885"
        ,"371886"
        ,"371887"
        ,"371888"
        ,"371889"
        ,"371890"
        ,"371891"
        ,"371892"
        ,"371893"
    };
    /// <summary>
    /// Three keys, indexes 0 to 2.
    /// </summary>
    public static string[] CardTitle = 
    {
         "371894"
        ,"371895"
        ,"371896"
    };
    public static string MiTip = "371897";
    public static string SweepTip = "371898";
    public static string Sweep1 = "371899";
    public static string Sweep2 = "371900";
    public static string WeiJiQi = "371901";
    public static string TelvarelJiAward = "371902";
    public static string MainCityTip = "371903";
    public static string BattleNumBeyond = "371904";
    public static string CopyNumBeyond = "371905";
    public static string LoadingTip1 = "371906";
    public static string KillBossFailedTip = "371907";
    public static string JinGeFuHuo = "371908";

    public static string JueWeiNotReached = "372500";
    public static string GongXianNotEnough = "372501";
    public static string JueWeiAwardTip = "372502";
    public static string GongXianLable = "372503";

    public static string TongGuanStragy = "372504";
    public static string XiTong = "372505";
    public static string TongGuanStragyColor = "372506";

    /// <summary>
    /// xitong and XiTong differ only in case. S treats them as two fields with different digit
    /// strings.
    /// </summary>
    public static string xitong = "372507";
    public static string chat = "372508";
    public static string mail = "372509";
    public static string bag = "372510";
    public static string active = "372511";
    public static string task = "372512";
    public static string fight = "372513";
    public static string JunShi = "372514";
    public static string FenJie = "372515";
    public static string ZhenRong = "372516";
    public static string rank = "372517";
    public static string LeiTai = "372518";
    public static string JiaoChang = "372519";
    public static string camp = "372520";
    public static string ZhaoMu = "372521";
    public static string duiHuan = "372522";
    public static string HeCheng = "372523";
    public static string FengDi = "372524";
    public static string ShiLi = "372525";
    public static string WuJin = "372526";
    public static string ShortCutKey = "372527";

    public static string ANounceTitle = "372528";
    public static string ji = "372529";
    public static string goahead = "372530";
    public static string TipBag = "372531";
    public static string NoTiaoZhanChance = "372532";
    public static string hasLeft = "372533";

    public static string TiaoZhanCount = "372534";
    public static string OneFuHuo = "372535";

    public static string NoBoss = "372536";
    public static string resourceNotEnough = "372537"; 
    public static string refreshFail = "372538";
    public static string goldNotEnouth = "372539";

    public static string NoResetNumber = "372540";
    public static string GuaJi = "372541";
    public static string UnknowReturnCode = "372542";
    /// <summary>
    /// Err holds a digit key. It is not the "err" marker from invalideString, and IsValideString
    /// compares against that marker, not against this field.
    /// </summary>
    public static string Err = "372543";
    public static string HeroCD = "372544";
    public static string And1 = "372545";
    public static string And2 = "372546";
    public static string And3 = "372547";

    public static string upByHP = "372548";
    public static string upByForce = "372549";
    public static string upByIntelligence = "372550";
    public static string generalTitle = "372551";
    public static string eliteTitle = "372552";
    public static string goal = "372553";
    public static string YiBan = "372554";
    public static string KunNan = "372555";
    public static string LianYu = "372556";
    public static string TypeDi = "372557";
    public static string Guan = "372558";

    public static string CurrentViolesoul = "372559";

    public static string alreadyFirst = "372560";
    public static string alreadyLast = "372561";

    public static string ShiLiGongGaoTitle = "372562";

    public static string GongGaoRuleTip = "372564";

    public static string NoBattleTimeTotal = "372565";

    public static string DefaultGongGao = "372563";

    public static string TaoFaFailed = "372566";

    public static string FangYuFailed = "372567";
    public static string FangYuSuccess = "372568";

    public static string difang = "372569";
    public static string wofang = "372570";
    public static string LimitPreventTime = "372571";
    public static string MianZhanGouMai = "372572";
    public static string QucikAskForSupport = "372573";
    public static string EnYuanList = "372574";

    public static string TaoFaLing = "372575";
    public static string FirstTaoFa = "372576";

    /// <summary>
    /// The KF_ and TelvarelCai keys are scalars. A few names differ only by a suffix, so S calls
    /// must match the exact declared name.
    /// </summary>
    public static string TelvarelPai = "372577";
    public static string KF_caisaiRank = "372578";
    public static string KF_GroupRank = "372579";
    public static string KF_CaiSaiXiWei = "372580";

    

    public static string KF_MyChuJia = "372581";
    public static string KF_MyTelvarelPaiRank = "372582";
    public static string KF_TelvarelPaiDesc = "372583";
    public static string wanjia = "372584";
    public static string TelvarelPaiCost = "372585"; 

    public static string JiaJia = "372586";
    public static string ChuJia = "372587";
    public static string TelvarelPaiLeftTime = "372588";
    public static string KF_YiTelvarelCai = "372589";
    public static string KF_JiangChi = "372590";
    public static string KF_TelvarelCaiResult = "372591";
    public static string KF_ShangLunShouYi = "372592";

    public static string KF_ZhongJiangCaiQuan = "372593";

    public static string KF_HuoJiangMingDan = "372594";
    public static string KF_CheckTip = "372595";
    public static string KF_CheckTip2 = "372596";
    public static string KF_CaiPiao = "372599";
    public static string KF_timeOver = "372597";

    public static string KF_CaiSaiMingDan = "372598";
    public static string KF_KaiZanTopTitle = "372600";
    public static string KF_KaiZanFenZu = "372601";
    public static string KF_ChaKanKaZu = "372602";
    public static string KF_TelvarelCaiShiBai = "372603";
    public static string KF_WeiChuJia = "372638";

    public static string KF_Rule = "372604";
    public static string KF_JiangLi = "372605";
    public static string KF_ShouYiLabel1 = "372606";
    public static string KF_ShouYiLabel2 = "372607";
    public static string KF_WeiZhongJiangLabel1 = "372608";
    public static string KF_WeiZhongJiangLabel2 = "372609";
    public static string KF_WeiCanYuTelvarelCai = "372610";
    public static string KF_BeiShu = "372611";

    public static string KF_CannotEnterGroup = "372612";

    public static string KF_CaiSaiXiaoZu = "372614";
    public static string KF_Qiang = "372613";

    public static string KF_ChaoJiDaJiang = "372615";
    public static string KF_TiaoZhanRank = "372616";
    public static string KF_Challenger = "372617";
    public static string KF_BestGrade = "372618";
    public static string KF_Award = "372619";
    public static string KF_MoBai = "372620";
    public static string KF_DuoGuanDuiWu = "372621";
    public static string KF_GetCardModeListErr = "372622";

    public static string KF_CanSaiXiaoZuAlert = "372623";
    public static string KF_SetChallengeGroup = "372624";
    public static string KF_ChangeGroup = "372625";
    
    public static string KF_GuanJunDesc = "372626";

    public static string KF_GuanjunData = "372627";
    public static string KF_WuShuangWuJiang = "372628";
    public static string KF_CurSingleData = "372629";
    public static string KF_CurAlldata = "372630";
    public static string KF_CantChallengeSelf = "372631";
    public static string KF_CantChallengeWithoutCards = "372632";
    public static string KF_HasNoBox = "372633";
    public static string KF_GuanJunNoTiaoZheng = "372634";
    public static string KF_CardsGroupNoOver = "372635";
    public static string KF_JueSaiShouYi = "372639";
    public static string KF_ResetTime = "372636";

    public static string CostForTelvarelPai = "382116";
    public static string KF_XianBaoCountIsNotEnough = "372637";

    public static string KF_ModifySuccess = "372641";
    public static string KF_ModifyFaild = "372642";
    public static string KF_Free = "372643";
    public static string KF_SetGroup = "372644";
    public static string KF_ModifyNotice = "372640";

    public static string JiFen = "372645";
        
    public static string CanGet = "372646";

    public static string OpenBox = "372647";

    public static string OpenBoxGetJiFen = "372649";
    public static string NoJiFenNoAward = "372654";
    public static string JiFenAward = "372648";


    public static string LeiKaiGetCard = "372650";
    public static string LeftTimeFree = "372651";

    public static string KF_PreviewAwardDesc = "372652";
    public static string CurrrentSelfRank = "372653";

    public static string ChampionData = "372655";

    /// <summary>
    /// The Max... and Total... keys are scalar fields, read one at a time.
    /// </summary>
    public static string MaxJN = "372656";
    public static string MaxPG = "372657";
    public static string MaxSH = "372658";
    public static string MaxHF = "372659";
    public static string MaxJS = "372660";
    public static string TotalJN = "372661";
    public static string TotalPG = "372662";
    public static string TotalSH = "372663";
    public static string TotalHF = "372664";
    public static string TotalJS = "372665";
    public static string TotalChnum = "372666";
    public static string TotalZD = "372667";
    public static string TotalZDSL = "372668";
    public static string TotalZDSB = "372669";
    public static string TotalZDLS = "372670";
    public static string TotalMB = "372671";


    public static string NoRankItem = "372672";
    public static string NoAward = "372673";


    /// <summary>
    /// Baoji here and BaoJi further up differ in case. They are separate fields with separate digit
    /// strings.
    /// </summary>
    public static string Baoji = "372674";
    public static string BaojiShanghai = "372675";
    public static string JueXing = "372676";
    public static string EquipEffect = "372677";
    public static string ZhuanshuEffect = "372678";
    public static string GoTOSmithy = "372679";
    public static string CostLabel = "372680";
    public static string ChooseJinjieFX = "372681";
    public static string MyEquipment = "372682";
    public static string BingQiPu = "372683";
    public static string Property = "372684";
    public static string Type = "372685";
    public static string Quality = "372686";
    public static string RongLian = "372687";
    public static string OneKeyChooseAll = "372688";
    public static string TouruRonglu = "372689";
    public static string HuoDe = "372690";
    public static string Smithy = "372691";
    public static string NoEquipTip = "372692";

    public static string MaterialEquipNotEnough = "372694";
    public static string EquipAtMaxDevelopLevel = "372695";
    public static string SameEquipIsNotEnough = "372696";

    public static string EquipNum = "372697";
    public static string AtMaxCantDevelop = "372698";
    public static string CantRebirthChooseEquip = "372699";
    public static string LvIsTooLowToRebirth = "372700";
    public static string EquipDevelopCost = "372701";
    public static string EquipRebirthSuccess = "372702";
    public static string EquipJueXingCostDesc = "372703";

    public static string OneKeyCancelAll = "372704";
    public static string PleaseChooseEquip = "372705";
    public static string ZanWu = "372706";
    public static string OrangeOpen = "372708";
    public static string ClickPersonToChangeGroup = "372709";
    public static string SureToMelt = "372710";
    public static string HasHighEquip = "372711";
    public static string DuoShuai = "372712";
    public static string CanChooseNum = "372713";
    public static string DragToUnload = "372714";
    public static string EquipIsFull = "372715";
    public static string Friends = "372716";
    public static string FriendsShop = "372717";
    public static string AwardDesc = "372718";
    public static string FriendsInvite = "372719";

    /// <summary>
    /// Reads a public static field of Strings by its name through reflection and returns the value
    /// it holds at the moment of the call. A name that matches nothing gives string.Empty after an
    /// error log, so S can turn a field name into its key, which `_` then resolves.
    /// </summary>
    public static string S(string name)
    {
        // GetField without IgnoreCase matches the name case-sensitively. Public | Static limits
        // the search to public static fields. Properties such as invalideString are not fields, so
        // S("invalideString") finds nothing.
        FieldInfo field = typeof(Strings).GetField(name, BindingFlags.Public | BindingFlags.Static);
        // A null field means no public static field has that exact name, for example after a
        // rename or a misspelling. In that case the method returns string.Empty after a Unity
        // error log, rather than throwing.
        if (field == null)
        {
            Debug.LogError("公有静态变量反射错误:" + name);
            return string.Empty;
        }
        // GetValue takes null because the field is static. The cast to string works for the scalar
        // fields. For an array field such as "Camp", the cast throws InvalidCastException. A field
        // set to null returns null.
        return (string)field.GetValue(null);
    }

    /// <summary>
    /// Resolves one key through the text table. If the table has not been loaded, or is empty, it
    /// returns "err". If the key is missing, it returns "err_" plus the key. With debuginfo false,
    /// the same results come back without a Unity error log. Example: `_("370003")` returns the
    /// stored text when present, or "err_370003" when that key is missing.
    /// </summary>
    public static string _(string name, bool debuginfo = true)
    {
        // Null or empty input returns string.Empty before DataService is called, so blank slots
        // such as those in BattleTypeName resolve to string.Empty without a lookup or a log.
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }
        // The table is fetched on every call, so the first call after loading sees the new data.
        // `as` gives null when GetData returns something other than a Dictionary<string, object>,
        // and that case is handled the same as a missing table.
        Dictionary<string, object> texts = DataService.GetData("string_language.json") as Dictionary<string, object>;
        // A table that is present but empty is treated the same as a missing one. The result is
        // the bare "err", with no key suffix.
        if (texts == null || texts.Count == 0)
        {
            if (debuginfo)
            {
                Debug.LogError("还没有加载好文本文件！KEY: " + name);
            }
            // Returns the marker alone, without the key. This is the one failure result that
            // IsValideString reports as invalid.
            return invalideString;
        }
        if (!texts.ContainsKey(name))
        {
            if (debuginfo)
            {
                Debug.LogError("文本文件中没有这个KEY: " + name);
            }
            // Appends the key, so a miss shows as, for example, "err_370003". IsValideString
            // compares only against "err", so this result counts as valid there.
            return invalideString + "_" + name;
        }
        // The table stores object values, so ToString gives their text form. A string value comes
        // back unchanged, and a value of another type comes back as that type's ToString result.
        string text = texts[name].ToString();
        return text;
    }

    /// <summary>
    /// Resolves a whole key array in one pass and keeps only the keys that resolve. Unlike `_`, it
    /// adds no placeholder for a miss, so the List can be shorter than arr, and items after a miss
    /// move down an index. With no table loaded, it returns an empty List and logs once per key
    /// when debuginfo is true.
    /// </summary>
    public static List<string> Array(string[] arr, bool debuginfo = true)
    {
        // The table is fetched once, before the loop, so every key in one call is checked against
        // the same dictionary.
        Dictionary<string, object> texts = DataService.GetData("string_language.json") as Dictionary<string, object>;
        List<string> result = new List<string>();
        // arr must not be null, because reading arr.Length on null throws NullReferenceException.
        // An empty arr skips the loop and returns an empty List.
        for (int i = 0; i < arr.Length; i++)
        {
            string key = arr[i];
            // The missing-table check runs inside the loop, so with no table and debuginfo true, a
            // five-key array logs five errors and adds nothing.
            if (texts == null || texts.Count == 0)
            {
                if (debuginfo)
                {
                    Debug.LogError("还没有加载好文本文件！KEY: " + key);
                }
            }
            else if (!texts.ContainsKey(key))
            {
                // A key absent from the table is skipped after the optional log. Example: for keys
                // A, B and C where B is missing, the result is the texts of A and C, at indexes 0
                // and 1.
                if (debuginfo)
                {
                    Debug.LogError("文本文件中没有这个KEY: " + key);
                }
            }
            else
            {
                // Only keys found in the table reach this branch, so every item in the result is
                // real text converted with ToString, never an err marker.
                string text = texts[key].ToString();
                result.Add(text);
            }
        }
        // A new List is built on each call, so the caller can change it freely without affecting
        // the source array or later calls.
        return result;
    }

    /// <summary>
    /// A property rather than a field, so S cannot reach it by name. It returns the same "err"
    /// literal each time, which is the marker `_` returns when no table is available.
    /// </summary>
    public static string invalideString
    {
        get
        {
            return "err";
        }
    }

    /// <summary>
    /// string.CompareTo uses a culture-sensitive comparison and returns 0 when str equals "err", so
    /// the result is false for the bare marker. Calling it with a null str throws
    /// NullReferenceException. Traced through `_`: no table gives "err", so the result is false. A
    /// missing key gives "err_370003", which is not equal, so the result is true.
    /// </summary>
    public static bool IsValideString(string str)
    {
        return !(str.CompareTo(invalideString) == 0);
    }
}

/// <summary>
/// Lets a key read from Strings be turned into its text in place: key._() and
/// key.ToLocalizationString() both give what Strings._(key) gives.
/// </summary>
public static class StringsExtensions
{
    /// <summary>
    /// Passes debuginfo through unchanged, so "370003"._(false) suppresses the miss log. A null
    /// receiver is allowed for an extension call, and Strings._ returns string.Empty for it.
    /// </summary>
    public static string _(this string name, bool debuginfo = true)
    {
        return Strings._(name, debuginfo);
    }

    /// <summary>
    /// Always calls `_` with debuginfo left at true, so every miss through this method is logged.
    /// There is no way to silence the log from here.
    /// </summary>
    public static string ToLocalizationString(this string name)
    {
        return Strings._(name);
    }
}
