/*
 * Fills a small hero card UI: rarity picks the border sprite through a table built in Awake, and
 * the face, unit kind, level, name and HP go to their NGUI widgets. InitHeroIcon sets only a full
 * HP bar and the name.
 */
using System.Collections;

using UnityEngine;

namespace BattleLogic
{
	/// <summary>
	/// 怪物小卡的控制器.
	/// </summary>
	public class HeroIconController :MonoBehaviour
	{
		private Hashtable rarityHash;
		
		public GameObject FaceIcon;//英雄头像
		public GameObject FaceBorder;//头像边框颜色
		public GameObject Kind;//兵种
        public GameObject HeroLevel;//英雄等级
		public GameObject HP;//血量
		public GameObject heroName ;
		
		
		void Awake ()
		{
			//颜色对应的文件名
			rarityHash = new Hashtable ();
			rarityHash [(int)CardRarity.White] = "head_frame_w";
			rarityHash [(int)CardRarity.Green] = "head_frame_g";
			rarityHash [(int)CardRarity.Blue] = "head_frame_b";
			rarityHash [(int)CardRarity.Purple] = "head_frame_p";
			rarityHash [(int)CardRarity.Orange] = "head_frame_o";
		}
		
		private void  setFaceBorder(int heroRarity) 
		{
			// heroRarity must be one of the five keys added in Awake; any other value reads null
			// and ToString throws.
			FaceBorder.GetComponent<UISprite>().spriteName = rarityHash [heroRarity].ToString ();
		}
		
		private void setHeroFaceIcon(string faceIcon)
		{
			UITexture uitxtFace= FaceIcon.GetComponent<UITexture>();
			
			// When the loader calls back, the texture is sized to its pixels, but only if the
			// widget still exists.
			TextureLoader.BeginLoad(uitxtFace.gameObject,"CardFaces/" + faceIcon,delegate(StTxtResponse rst) {
				if (uitxtFace != null)
				{
					uitxtFace.MakePixelPerfect();
				}
			}, false, true, string.Empty);
		}
		
		private void setHeroKind(CardKindBig heroKind) 
		{
            // The kind enum's int value indexes the table of yellow icon names.
            Kind.GetComponent<UISprite>().spriteName = DataDef.kImgArmyKindIconsYellow[(int)heroKind].ToString();
		}
		
		private void setHeroLevel(int Level)
		{
			HeroLevel.GetComponent<UILabel>().text = Level.ToString();
		}

        private void setHeroName(string name)
        {
            heroName.GetComponent<UILabel>().text  = name;
        }
		
		public void SetHeroHP(float hp)
		{
			// Takes the bar fill as a fraction, so InitHeroIcon passes 1 for a full bar.
			HP.GetComponent<UISlider>().sliderValue = hp;
		}

        public void InitHeroIcon(BattleCardModel cm)
        {
            SetHeroHP(1);

            setHeroName(cm.Name );
        }
    }
}
