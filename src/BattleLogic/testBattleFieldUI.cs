/*
 * Initializes the sibling BattleFieldModel with 0, then lowers CampHealth by one each physics step
 * until it drops below zero.
 */
using UnityEngine;

namespace BattleLogic
{
	public class testBattleFieldUI : MonoBehaviour
	{
		private BattleFieldModel _model;
		
		// Use this for initialization
		void Start ()
		{			
			_model = GetComponent<BattleFieldModel> ();
			_model.init (0);
		}
		
		void FixedUpdate ()
		{
			if (_model.CampHealth>= 0)
			{
				_model.CampHealth--;
			}
		}
	}
}
