/*
 * Wraps one award of a given AwardType and amount. At construction it resolves the award to one
 * backing object: a card from CardSystem, an equipment model, or a ResourceData row from
 * DataService. Every getter then switches on type to read the matching field from whichever object
 * was resolved, so display code can treat cards, equipment and resources alike. constructError
 * records whether construction failed, and it must be checked before the getters are used, because
 * they dereference the backing object without a null check.
 */
using DataTable;

public class AwardData {
    public bool constructError;

	public AwardType type;

	public int num;

	private CardModel _card;

	private ResourceData _resData;

	private EquipModel _equip;

    /// <summary>
    /// Read by AwardDescCtrl.SetUI; setting it to false hides the jump list even when forward is
    /// non-empty.
    /// </summary>
    public bool isAwardShowJumpInfo = true;

	public AwardData(AwardType type, int num, int id= 0) {
        constructError = false;
		this.type = type;
		this.num = num;

        // An amount of -1 is still accepted; only -2 and below mark the award as broken.
        if (num < -1)
        {
            constructError = true;
        }
		
		// Only the field matching type is filled and the other two stay null; for example, type
		// Card with id 1001 looks up card 1001 and leaves _equip and _resData null.
		if (type == AwardType.Card) {
			_card = CardSystem.GetInstance().GetLocalCardByID(id);
            if (_card == null)
            {
                constructError = true;
            }
		} else if (type == AwardType.EquipMent) {
            _equip = new EquipModel().InitEquipByEquipId(id, true);
            if (_equip == null)
            {
                constructError = true;
            }
		} else {
			_resData = DataService.GetResourcesData (type, id);
            if (_resData == null)
            {
                constructError = true;
            }
		}
	}

    public AwardData(CardModel cm)
    {
        constructError = false;
        type = AwardType.Card;
        // Awards built from an existing model always count as one item.
        num = 1;
        _card = cm;
        if (cm == null)
        {
            constructError = true;
        }
    }

    public AwardData(EquipModel equip)
    {
        constructError = false;
        type = AwardType.EquipMent;
        num = 1;
        _equip = equip;
        if (equip == null)
        {
            constructError = true;
        }
    }

	public CardModel card{
		get{
			return _card;
		}
	}

	public EquipModel equip{
		get{
			return _equip;
		}
	}

	public int id{
		get{
			if (type == AwardType.Card) {
				return _card.cardId;
			} else if (type == AwardType.EquipMent) {
				return _equip.equipId;
			} else {
				return _resData.id;
			}
		}
	}

	public string name{
		get{
			if (type == AwardType.Card) {
				return _card.name;
			} else if (type == AwardType.EquipMent) {
				return _equip.name;
			} else {
				return _resData.name;
			}
		}
	}

	public string img{
		get{
			if (type == AwardType.Card) {
				return _card.face_image;
			} else if (type == AwardType.EquipMent) {
				return _equip.iconImg;
			} else {
				return _resData.img;
			}
		}
	}

	public string desc{
		get{
			if (type == AwardType.Card) {
				return _card.describe;
			} else if (type == AwardType.EquipMent) {
				return _equip.describe;
			} else {
				return _resData.desc;
			}
		}
	}

	public string param{
		get{
			if (type == AwardType.Card) {
				return string.Empty;
			} else if (type == AwardType.EquipMent) {
				return string.Empty;
			} else {
				return _resData.param;
			}
		}
	}

	public string forward{
		get{
			if (type == AwardType.Card) {
				return string.Empty;
			} else if (type == AwardType.EquipMent) {
				// For equipment the jump target comes from fowardDesc, while forwardDesc below
				// reads fowardTitle.
				return _equip.fowardDesc;
			} else {
				return _resData.forward;
			}
		}
	}

	public string forwardDesc{
		get{
			if (type == AwardType.Card) {
				return string.Empty;
			} else if (type == AwardType.EquipMent) {
				return _equip.fowardTitle;
			} else {
				return _resData.forwardDesc;
			}
		}
	}
}
