/*
 * Stores the view handed over by the controller's Awake and exposes it to subclasses.
 */
using UnityEngine;

public class BaseUIModel : MonoBehaviour {
    private BaseUIView _baseUIView;

	protected BaseUIView GetView(){
		return _baseUIView;
	}

    public void SetupView(BaseUIView baseUIView)
    {
        _baseUIView = baseUIView;
    }
}
