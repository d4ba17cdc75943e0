/*
 * Each frame, turns the object to face Target, and does nothing while Target is unset.
 */
using UnityEngine;

public class LookAtBehaviour : MonoBehaviour
{
	public Transform Target;

	void Start ()
	{
	}
	
	void Update()
	{
		if ( Target != null )
		{
			transform.LookAt(Target);
		}
	}
}
