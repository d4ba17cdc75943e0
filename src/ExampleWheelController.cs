/*
 * Spins a Rigidbody about its local x axis from the arrow keys and feeds the spin rate to a
 * material as a clamped motion amount.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
	{
	    public float acceleration;
	    public Renderer motionVectorRenderer;
	
	    private Rigidbody m_Rigidbody;
	
	    void Start()
	    {
	        m_Rigidbody = GetComponent<Rigidbody>();
	        // Raises the angular speed cap so the wheel can reach 100 rad/s.
	        m_Rigidbody.maxAngularVelocity = 100f;
	    }
	
	    void Update()
	    {
	        if (Input.GetKey(KeyCode.UpArrow))
	            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
	        else if (Input.GetKey(KeyCode.DownArrow))
	            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
	
	        // An angular x of -20 gives 0.2, while -50 gives 0.5, which the clamp cuts to 0.25.
	        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f;
	
	        if (motionVectorRenderer)
	        {
	            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
	        }
	    }
	
	    private static class Uniforms
	    {
	        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
	    }
}
