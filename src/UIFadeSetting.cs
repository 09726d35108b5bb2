using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour; the UI option in FadeController is selected through this type.
/// </summary>
public class UIFadeSetting : MonoBehaviour { 
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
