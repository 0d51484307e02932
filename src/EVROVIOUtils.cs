/*
 * Static helpers for choosing between two camera rigs and for placing an object in front of the
 * camera supplied by VRCamMgr. IsGearVR returns false, so setup always keeps the cardboard
 * controller and destroys the other. The placement helper puts a transform at a set distance along
 * the camera's view while keeping the transform's own height, then turns it level.
 */
using UnityEngine;

public class EVROVIOUtils {
    public static bool IsGearVR() {
        return false;
    }
    
    /// <summary>
    /// Destroy is deferred to the end of the frame, while the kept controller is activated at once.
    /// </summary>
    public static void GearVR_CardboardSetup(GameObject gearVRCamController, GameObject cardboardCamController) {
        if (IsGearVR()) {
            gearVRCamController.SetActive (true);
            UnityEngine.Object.Destroy (cardboardCamController.gameObject);
        } else {
            UnityEngine.Object.Destroy (gearVRCamController.gameObject);
            cardboardCamController.SetActive (true);
        }
    }
    
    
    public static void PositionInFrontOfOVR(Transform trans, float distance) {
        Camera ovrCamera = VRCamMgr.Instance.GetOVRCamera();
        
        Debug.Log ("CURRENT_XFORM.position = " + trans.position);
        Debug.Log ("CURRENT_XFORM.rotation = " + trans.eulerAngles);
        Debug.Log ("CURRENT_XFORM.scale = " + trans.localScale);

        // With no camera, the transform is left unchanged and only logged.
        if (ovrCamera != null) {
            Debug.Log ("CURRENT_CAMERA.position = " + ovrCamera.transform.position);
            Debug.Log ("CURRENT_CAMERA.rotation = " + ovrCamera.transform.eulerAngles);
            Debug.Log ("CURRENT_CAMERA.scale = " + ovrCamera.transform.localScale);
            Debug.Log ("CURRENT_CAMERA.forward = " + ovrCamera.transform.forward);
        
            // start with position directly in front of camera facing camera.
            Vector3 pos = ovrCamera.transform.forward * distance;

            // set height to current ground height
            pos.y = trans.position.y - ovrCamera.transform.position.y;
            // Replacing pos.y keeps the object's own world height, so only x and z follow the
            // view: looking 30 degrees down with distance 2 puts it about 1.73 units away
            // horizontally.
            trans.position = ovrCamera.transform.position + pos;
            
            // now point straight at camera
            Vector3 camLevel = ovrCamera.transform.position - trans.position;
            camLevel.y = 0;
            // camLevel points from the object to the camera with y removed, so the negated vector
            // makes the object's forward level and pointing away from the camera.
            trans.forward = -camLevel.normalized;
        }

        Debug.Log ("AFTER_XFORM.position = " + trans.position);
        Debug.Log ("AFTER_XFORM.rotation = " + trans.eulerAngles);
        Debug.Log ("AFTER_XFORM.scale = " + trans.localScale);
    }

    public static void UpdateInTheatersLbl(UILabel lbl) {
    }
}
