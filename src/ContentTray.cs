using UnityEngine;

public class ContentTray : MonoBehaviour {
	Vector2 scrollPosition;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    void OnGUI() {
    }
    
    void LoadTrayMenu() {
        // The content rect is 800 high inside a 400-high view, so the text scrolls vertically.
        scrollPosition = GUI.BeginScrollView (new Rect(0,0,200,400), scrollPosition, new Rect(0,0,200,800));
        GUI.TextArea(new Rect(0,0,100,800), "FOUND ME");
        GUI.EndScrollView(); // End the scroll view that we began above.
    }
}
