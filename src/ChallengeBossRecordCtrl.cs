/*
 * Shows the boss challenge history dialog. Show opens a common dialog frame built from the
 * ChallengeBossRecord prefab, and Start on this component requests the records from the server.
 * The reply's flat record array is parsed five fields at a time into ChallengeBossRecordData
 * objects and handed to init. init sets the title and then shows either a no-record message or one
 * row per record under itemAnchor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ChallengeBossRecordCtrl : MonoBehaviour {
	public UILabel title;
	public UILabel noRecordLabel;
	public Transform itemAnchor;
	// Use this for initialization
	void Start () {
		requestDatasAndInit ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public static void Show()
	{
		CommonDialogFrameCtrl frame=CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Fengdi/ChallengeBossRecord",1,200,true);
		// The frame is set so that clicking on it does not close this dialog.
		frame.closeWhenClickFrame=false;
	}
	void requestDatasAndInit(){
		DataHelper.GetInstance ().RequestCommon (CommonReqType.ChallengeBossRecord, false, null, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			Debug.LogError(EDJson.Json.Serialize(rst));
			if(rst!=null)
			{
				// record is a flat list in which each record takes five consecutive slots, in this
				// order: boss id, boss name, rank, award string, time.
				List<object> objs=rst["record"] as List<object>;
				List<ChallengeBossRecordData> datas=new List<ChallengeBossRecordData>();
				if(objs!=null)
				{
					// A count that is not a multiple of five is logged and leaves datas empty, so
					// init shows the no-record text. For example, 10 entries yield two records,
					// and 7 entries yield none.
					if(objs.Count%5==0)
					{
						// The five i++ reads in the body advance i, not the loop header.
						for(int i=0;i<objs.Count;)
						{
							int bossId=int.Parse (objs[i++].ToString());
							string bossName=objs[i++].ToString ();
							int rank=int.Parse (objs[i++].ToString());
							List<AwardData> list=AwardSystem.PreviewAwardsByNetString(objs[i++].ToString(),false);
							int time=int.Parse (objs[i++].ToString());
							ChallengeBossRecordData data=new ChallengeBossRecordData(bossId,bossName,rank,list,time);
							datas.Add(data);
						}
					}else{
						Debug.LogError("err! GetRecord 个数错误："+objs.Count+" ");
					}
				}
				// init is only reached when rst is non-null, so a null reply leaves the dialog's
				// labels unset.
				init(datas);
			}
		},null,true);//GetRecord
	}
	void init(List<ChallengeBossRecordData> datas)
	{
		title.text=Strings._(Strings.BossRecordTitle);
		if(datas!=null)
		{
			if(datas.Count<1){
				noRecordLabel.text=Strings._(Strings.NoBossChallengeRecord);
			}else{
				noRecordLabel.text=string.Empty;
				UIGrid grid=itemAnchor.GetComponent<UIGrid>();
				for (int i=0;i<datas.Count; i++) {
					ChallengeBossRecordItemCtrl.Show(itemAnchor,200,datas[i]);
					grid.repositionNow=true;
				}
			}
		}
	}
}
