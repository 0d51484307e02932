/*
 * Moves a crosshair object every frame to follow the camera's forward ray. Depending on the mode,
 * it sits on whatever the ray hits, only on hits in one layer, or at a fixed distance. Pressing
 * the right shoulder button cycles the three modes and changes the crosshair's color. Pressing the
 * first gamepad button raycasts again and broadcasts OnClick to the object that was hit. If no
 * camera controller is assigned, Awake turns the component off.
 */
using UnityEngine;

/// <summary>
/// Component to draw a crosshair in the middle of the screen
/// </summary>
public class Crosshair3D : MonoBehaviour
{
    /// <summary>
    /// LateUpdate cycles this through Dynamic, DynamicObjects, FixedDepth and back to Dynamic.
    /// </summary>
    public CrosshairMode mode = CrosshairMode.Dynamic;
    public enum CrosshairMode
    {
        Dynamic,
        DynamicObjects,
        FixedDepth,
    }

    /// <summary>
    /// This is compared directly against the hit object's GameObject.layer value in DynamicObjects
    /// mode.
    /// </summary>
    public int objectLayer = 8;
    /// <summary>
    /// Pulls the crosshair back toward the camera so it does not sink into the surface. For
    /// example, a hit at z=5 with a forward ray puts it at z=4.9.
    /// </summary>
    public float offsetFromObjects = 0.1f;
    public float fixedDepth = 3f;

    public OVRCameraController cameraController;
    private Transform thisTransform;
    private Material crosshairMaterial;

    void Awake()
    {
        thisTransform = transform;
        if (cameraController == null)
        {
            Debug.LogError("ERROR: missing camera controller object on " + name);
            enabled = false;
            return;
        }
        // Reading renderer.material creates a copy for this instance, so color changes affect only
        // this crosshair, and OnDestroy has to free it.
        crosshairMaterial = renderer.material;
        Application.targetFrameRate = 60;
    }

    void OnDestroy()
    {
        if (crosshairMaterial != null)
        {
            Destroy(crosshairMaterial);
        }
    }

    void LateUpdate()
    {
        if (Input.GetButtonDown("Right Shoulder"))
        {
            switch (mode)
            {
                case CrosshairMode.Dynamic:
                    mode = CrosshairMode.DynamicObjects;
                    crosshairMaterial.color = Color.red;
                    break;
                case CrosshairMode.DynamicObjects:
                    mode = CrosshairMode.FixedDepth;
                    crosshairMaterial.color = Color.blue;
                    break;
                case CrosshairMode.FixedDepth:
                    mode = CrosshairMode.Dynamic;
                    crosshairMaterial.color = Color.white;
                    break;
            }
            Debug.Log("Mode: " + mode);
        }

        Ray ray;
        RaycastHit hit;
        Vector3 rayStart = Vector3.zero;
        Vector3 rayDir = Vector3.forward;
        // Both pose queries must succeed, or the crosshair is hidden by the else branch.
        if (cameraController.GetCameraForward(ref rayDir) && cameraController.GetCameraPosition(ref rayStart))
        {
            renderer.enabled = true;
            switch (mode)
            {
                case CrosshairMode.Dynamic:
                    ray = new Ray(rayStart, rayDir);
                    // If the ray hits nothing, the crosshair stays where it was last frame and
                    // stays visible.
                    if (Physics.Raycast(ray, out hit))
                    {
                        // position
                        thisTransform.position = hit.point + -rayDir * offsetFromObjects;
                        // rotation
                        thisTransform.forward = -rayDir;
                    }
                    break;
                case CrosshairMode.DynamicObjects:
                    // raycast
                    ray = new Ray(rayStart, rayDir);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if(hit.transform.gameObject.layer != objectLayer)
                        {
                            // Hits on other layers hide the crosshair. A miss leaves it visible at
                            // its old position.
                            renderer.enabled = false;
                        }
                        else
                        {
                            // position
                            thisTransform.position = hit.point + -rayDir * offsetFromObjects;
                            // rotation
                            thisTransform.forward = -rayDir;
                        }
                    }
                    break;
                case CrosshairMode.FixedDepth:
                    // position
                    thisTransform.position = rayStart + rayDir * fixedDepth;
                    // rotation
                    thisTransform.forward = -rayDir;
                    break;
            }
            if (Input.GetButtonDown(OVRGamepadController.ButtonNames[0]))
            {
                ray = new Ray(rayStart, rayDir);
                if (Physics.Raycast(ray, out hit))
                {
                    // This raycast ignores the mode and the layer. DontRequireReceiver means
                    // objects without an OnClick handler do not cause an error.
                    hit.transform.gameObject.BroadcastMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else
        {
            renderer.enabled = false;
        }
    }
}
