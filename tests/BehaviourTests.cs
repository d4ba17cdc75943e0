/*
 * Drives single behaviours frame by frame through Player and checks the transforms, texture
 * offsets, animator parameters, physics values and materials they produce. Each test builds its
 * objects by hand, often on an inactive GameObject so that fields are set before the component is
 * enabled. It then advances time with Player.Run or Player.Step and compares the result against
 * values worked out by hand.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class BehaviourTests : EngineTest
{
    /// <summary>
    /// Compares vectors by the length of their difference, allowing 0.01 for float error after
    /// rotations.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void RotateBehaviourTurnsByDegreesPerSecond()
    {
        var r = Make<RotateBehaviour>();
        r.RotationAmount = new Vector3(0, 90, 0);
        // Ten 0.1 s frames at 90 degrees a second about y make a quarter turn, taking forward
        // (0,0,1) to (1,0,0).
        Player.Run(1, 0.1f);
        Near(new Vector3(1, 0, 0), r.transform.forward);
    }

    [Fact]
    public void LookAtBehaviourFollowsItsTargetOnlyWhenItHasOne()
    {
        var look = Make<LookAtBehaviour>();
        // With no Target the object must not turn, so forward stays (0,0,1).
        Player.Step();
        Near(Vector3.forward, look.transform.forward);
        look.Target = new GameObject("target").transform;
        look.Target.position = new Vector3(5, 0, 0);
        Player.Step();
        Near(new Vector3(1, 0, 0), look.transform.forward);
        // Seen from the origin, (0,3,4) has length 5, so the expected forward is (0,0.6,0.8).
        look.Target.position = new Vector3(0, 3, 4);
        Player.Step();
        Near(new Vector3(0, 0.6f, 0.8f), look.transform.forward);
    }

    [Fact]
    public void LookAtCameraBehaviourTurnsOnlyAboutTheVerticalAxis()
    {
        var look = Make<LookAtCameraBehaviour>();
        // This first step runs before any camera exists, and forward must stay (0,0,1).
        Player.Step();
        Near(Vector3.forward, look.transform.forward);
        var camera = Make<Camera>("camera");
        // With the camera at (-3,10,0), dropping the height leaves (-3,0,0), so turning only about
        // the vertical axis gives forward (-1,0,0).
        camera.transform.position = new Vector3(-3, 10, 0);
        camera.gameObject.tag = "MainCamera";
        Player.Step();
        Near(new Vector3(-1, 0, 0), look.transform.forward);
    }

    [Fact]
    public void ScrollBehaviourScrollsTheTextureAndKeepsCountingWhileHidden()
    {
        var go = new GameObject("scroll");
        var rd = go.AddComponent<Renderer>();
        rd.materials = new[] { new Material(null), new Material(null) };
        var scroll = go.AddComponent<ScrollBehaviour>();
        // Only material 1 scrolls, and material 0 is checked to stay at offset 0.
        scroll.materialIndex = 1;
        scroll.uvAnimationRate = new Vector2(0.5f, 0.25f);
        // One second at (0.5,0.25) a second gives offset (0.5,0.25).
        Player.Run(1, 0.25f);
        Assert.Equal(0.5f, rd.materials[1].GetTextureOffset("_MainTex").x, 3);
        Assert.Equal(0.25f, rd.materials[1].GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(0f, rd.materials[0].GetTextureOffset("_MainTex").x);
        // While the renderer is disabled the offset is not written but time keeps counting: after
        // re-enabling, one 0.25 s step gives 2.25 s × 0.5 = 1.125, not 0.625.
        rd.enabled = false;
        Player.Run(1, 0.25f);
        Assert.Equal(0.5f, rd.materials[1].GetTextureOffset("_MainTex").x, 3);
        rd.enabled = true;
        Player.Step(0.25f);
        Assert.Equal(1.125f, rd.materials[1].GetTextureOffset("_MainTex").x, 3);
    }

    [Fact]
    public void AniOneParamLoopSwitchesItsBoolAfterDelayThenDuration()
    {
        var loop = new GameObject("loop");
        // The object stays inactive while its fields are set, so the component already has delay
        // and duration when it is enabled.
        loop.SetActive(false);
        var ani = loop.AddComponent<AniOneParamLoop>();
        ani.aniBoolParam = "isMoving";
        ani.delay = 1;
        ani.duration = 0.45f;
        loop.SetActive(true);
        var animator = loop.GetComponent<Animator>();
        // At 0.9 s the 1 s delay has not passed; at 1.2 s the bool is set; at 1.8 s, past 1 +
        // 0.45, it is cleared again.
        Player.Run(0.9f, 0.1f);
        Assert.False(animator.GetBool("isMoving"));
        Player.Run(0.3f, 0.1f);
        Assert.True(animator.GetBool("isMoving"));
        Player.Run(0.6f, 0.1f);
        Assert.False(animator.GetBool("isMoving"));
    }

    [Fact]
    public void WheelSpinsWithTheArrowKeysAndHandsAClampedMotionAmount()
    {
        var go = new GameObject("wheel");
        // The object stays inactive until the Rigidbody, acceleration and renderer are all in
        // place.
        go.SetActive(false);
        var body = go.AddComponent<Rigidbody>();
        var wheel = go.AddComponent<ExampleWheelController>();
        wheel.acceleration = 20;
        wheel.motionVectorRenderer = go.AddComponent<Renderer>();
        wheel.motionVectorRenderer.material = new Material(null);
        go.SetActive(true);
        int id = Shader.PropertyToID("_MotionAmount");

        Player.keysHeld.Add(KeyCode.UpArrow);
        // Holding UpArrow for 1 s at acceleration 20 gives angular velocity x of -20 and a motion
        // amount of 0.2, which is the spin divided by -100.
        Player.Run(1, 0.1f);
        Assert.Equal(-20f, body.angularVelocity.x, 2);
        Assert.Equal(0.2f, wheel.motionVectorRenderer.material.GetFloat(id), 3);
        // Ten more seconds would reach -220, but the spin stops at -100 and the motion amount at
        // 0.25.
        Player.Run(10, 0.1f);
        Assert.Equal(-100f, body.angularVelocity.x, 2);
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(id), 3);

        Player.keysHeld.Clear();
        Player.keysHeld.Add(KeyCode.DownArrow);
        // DownArrow for 20 s climbs from -100 by 20 a second up to the cap of +100, and the motion
        // amount clamps to -0.25.
        Player.Run(20, 0.1f);
        Assert.Equal(100f, body.angularVelocity.x, 2);
        Assert.Equal(-0.25f, wheel.motionVectorRenderer.material.GetFloat(id), 3);
    }

    [Fact]
    public void MaterialFactoryKeepsOneMaterialAShaderAndDisposesThem()
    {
        // Get takes a shader name, not the asset path the shader was registered under.
        Player.AddAsset("Shaders/Blur", new Shader { name = "Hidden/Post/Blur" });
        Player.AddAsset("Shaders/Plain", new Shader { name = "Plain" });
        var factory = new MaterialFactory();
        var blur = factory.Get("Hidden/Post/Blur");
        Assert.Same(blur, factory.Get("Hidden/Post/Blur"));
        // The material name is "PostFX - " plus the part of the shader name after its last slash:
        // "Hidden/Post/Blur" gives "PostFX - Blur", and "Plain" gives "PostFX - Plain".
        Assert.Equal("PostFX - Blur", blur.name);
        Assert.Equal(HideFlags.DontSave, blur.hideFlags);
        var plain = factory.Get("Plain");
        Assert.Equal("PostFX - Plain", plain.name);
        // An unknown shader name throws rather than returning null.
        Assert.Throws<ArgumentException>(() => factory.Get("Missing"));

        factory.Dispose();
        // Destruction completes on the next step, after which both materials compare equal to
        // null, and the next Get makes a fresh material.
        Player.Step();
        Assert.True(blur == null && plain == null);
        Assert.NotSame(blur, factory.Get("Hidden/Post/Blur"));
    }
}
