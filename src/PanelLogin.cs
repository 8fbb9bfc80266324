using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Placeholder with no behaviour. It exists as a component on the login panel.
/// </summary>
public class PanelLogin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{}
	
	// Update is called once per frame
	void Update ()
	{}
}
