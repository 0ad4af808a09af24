using UnityEngine;

/// <summary>
/// Receives the events of an effect animation: the sound to play at its moment, and the removal
/// of the effect when the animation ends. Animators carrying it keep running while combat is
/// paused.
/// </summary>
public class AnimCallbackHelper : MonoBehaviour
{
	public FModEvents SoundEffect = FModEvents.Count;

	public void PlaySoundEffect()
	{
		FModSounds.Instance.PlayOneShot(SoundEffect, transform.position);
	}

	public virtual void DestroyParent()
	{
		Destroy(gameObject);
	}
}
