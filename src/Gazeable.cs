/*
 * Base for gaze-selectable controls: it tracks whether a gaze is active, resets on Start, and
 * forwards OnClick to the assigned EventDelegate. IsFullGaze stays false unless a subclass
 * overrides it.
 */
using UnityEngine;

public class Gazeable : MonoBehaviour {
    public EventDelegate onClick;
    
    protected bool activeGaze = false;
    
    public bool IsActiveGaze() {
        return activeGaze;
    }
    
    public virtual bool IsFullGaze() {
        return false;
    }
    
    void Start () {
        ResetGaze();
    }
    
    public virtual void ResetGaze() {
        activeGaze = false;
    }
    
    public virtual void StartGaze() {
        ResetGaze();
        activeGaze = true;
    }
    
    public void OnClick() {
        if (onClick != null) {
            onClick.Execute();
        }
    }
}
