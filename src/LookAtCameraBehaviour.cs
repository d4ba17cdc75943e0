using UnityEngine;

public class LookAtCameraBehaviour : MonoBehaviour
{
    void Start()
    {
    }
	
    void Update()
    {
        if ( Camera.current == null )
            return;
        // Using its own height keeps the turn about the vertical axis, so the object never tilts
        // toward the camera.
        transform.LookAt(new Vector3(
            Camera.current.transform.position.x,
            transform.position.y, 
            Camera.current.transform.position.z));
    }
}
