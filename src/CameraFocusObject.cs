/*
 * Plain data for one camera focus: a target position, two timing values and shake settings;
 * startPos, startQuat and isRunning are set by no constructor.
 */
using UnityEngine;

public class CameraFocusObject
{
    public Vector3 pos;
    public float panTime;
    public float focusLength;
    public float shakeIntensity;
    public float shakeDecay;
    public bool endOnShake;
    public Vector3 startPos;
    public Quaternion startQuat;
    public bool isRunning;

    /// <summary>
    /// Builds a focus without shake: intensity and decay are zero and endOnShake is false.
    /// </summary>
    public CameraFocusObject(Vector3 p, float s, float l)
    {
        this.pos = p;
        this.panTime = s;
        this.focusLength = l;
        this.shakeIntensity = 0.0f;
        this.shakeDecay = 0.0f;
        this.endOnShake = false;
    }

    /// <summary>
    /// Same as the first constructor, but also sets shake intensity, decay and endOnShake.
    /// </summary>
    public CameraFocusObject(
        Vector3 p,
        float s,
        float l,
        float intensity,
        float decay,
        bool goTillDoneShaking)
    {
        this.pos = p;
        this.panTime = s;
        this.focusLength = l;
        this.shakeIntensity = intensity;
        this.shakeDecay = decay;
        this.endOnShake = goTillDoneShaking;
    }
}
