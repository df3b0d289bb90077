/// <summary>
/// A value-type request pairing a skill id and level with a card id.
/// </summary>
public struct StSkillReq {
    public int skId;
    public int skLv;
	public int cardId;


    public StSkillReq(int id, int lv, int cardId) {
        skId = id;
        skLv = lv;
		this.cardId = cardId;
    }
}
