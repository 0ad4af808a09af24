namespace CameraShake
{
    using UnityEngine;

    /// <summary>
    /// How far a camera shake moves and turns the camera from its resting pose at one moment.
    /// </summary>
    public struct Displacement
    {
        public Vector3 position;
        public Vector3 eulerAngles;

        public Displacement(Vector3 position, Vector3 eulerAngles)
        {
            this.position = position;
            this.eulerAngles = eulerAngles;
        }
    }
}
