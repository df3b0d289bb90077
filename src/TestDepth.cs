/*
 * Logs the name and depth of each UIWidget under this object, inactive ones included, whose depth
 * lies within minDepth and maxDepth inclusive. Runs even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestDepth : MonoBehaviour {

	public bool print = false;
	public int minDepth = -10000000;
	public int maxDepth = 10000000;
    // Use this for initialization
    void Start()
    {
		Print();
    }

	void Print()
	{
		
		UIWidget[] ss = this.GetComponentsInChildren<UIWidget>(true);
		foreach(UIWidget  s in ss)
		{
			if(s.depth >= minDepth && s.depth <= maxDepth)
				Debug.LogError(s.gameObject.name+","+s.depth);
		}
	}
    // Update is called once per frame
    void Update()
    {
		if(print){
			// Ticking print logs once more, and the flag clears itself so the next frame does not
			// repeat it.
			print = false;
			Print();
		}
    }
}
