/*
 * Declares the camera shake contracts: curve degrees, an amplitude controller that sets a target
 * amplitude or finishes, and a shake that takes the camera pose in Initialize and Update and
 * exposes its displacement and a finished flag.
 */
namespace CameraShake
{
    using UnityEngine;

    public enum Degree
    {
        Linear,
        Quadratic,
        Cubic,
        Quadric
    }

    public interface IAmplitudeController
    {
        void SetTargetAmplitude(float value);
        void Finish();
        void FinishImmediately();
    }

    public interface ICameraShake
    {
        Displacement CurrentDisplacement { get; }
        bool IsFinished { get; }

        void Initialize(Vector3 cameraPosition, Quaternion cameraRotation);
        void Update(float deltaTime, Vector3 cameraPosition, Quaternion cameraRotation);
    }
}
