using UnityEngine;

[ExecuteInEditMode]
public class ChangeDepth : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
		Debug.LogError("start");
		UIWidget[] ss = this.GetComponentsInChildren<UIWidget>(true);
		foreach(UIWidget  s in ss)
		{
			// Integer division picks depths from 200 to 299; the remainder then keeps only the
			// last two digits, e.g. 215 becomes 15.
			if(s.depth/100 == 2)
			{
				Debug.LogError(s.depth);
				s.depth = s.depth%100;
			}
		}
    }

    // Update is called once per frame
    void Update()
    {
		
    }
}
