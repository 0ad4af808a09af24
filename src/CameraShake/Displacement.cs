namespace CameraShake
{
    /// <summary>
    /// How far a camera shake moves and turns the camera from its resting pose at one moment.
    /// </summary>
    public struct Displacement
    {
    }
}
