/*
 * Each frame, turns the object toward the main camera, and skips frames that have no main camera.
 */
using UnityEngine;

public class LookAtCameraBehaviour : MonoBehaviour
{
    void Start()
    {
    }
	
    void Update()
    {
        if ( Camera.main == null )
            return;
        // The object's own height replaces the camera's, so it turns only around the vertical axis
        // and stays upright.
        transform.LookAt(new Vector3(
            Camera.main.transform.position.x,
            transform.position.y, 
            Camera.main.transform.position.z));
    }
}
