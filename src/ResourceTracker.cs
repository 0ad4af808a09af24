/*
 * Tracks one city resource as a current amount held between zero and a maximum. Every change goes
 * through SetResource, which clamps the new value. It tells the owning city only when the amount
 * actually changed and the city has its ruler reputation set.
 */
using UnityEngine;

public class ResourceTracker
{
	public ResourceId ResourceId;
	public float ResourceCur;
	public float ResourceMax;
	public CityDetails RaidTarget;
	public int NextDayOfRaid;
	public int DaysRunningLow;
	private CityDetails mCity;

	public ResourceTracker(CityDetails city, ResourceId id, float start, float max)
	{
		mCity = city;
		ResourceId = id;
		ResourceMax = max;
		// Only the upper bound is applied here, so a start above max is cut to max; the zero floor
		// applies from the first SetResource onward.
		ResourceCur = Mathf.Min(start, max);
	}

	public string ResourceName => ResourceId.ToString();

	public void AddResource(float amount)
	{
		SetResource(ResourceCur + amount);
	}

	public void RemoveResource(float amount)
	{
		SetResource(ResourceCur - amount);
	}

	public void SetResource(float value)
	{
		var old = ResourceCur;
		// With max 100 and current 90, AddResource(25) clamps to 100 and reports old 90 and new
		// 100; removing from 0 stays at 0 and reports nothing.
		ResourceCur = Mathf.Clamp(value, 0, ResourceMax);
		if (old != ResourceCur && mCity != null && mCity.ReputationWithRulers != null)
			mCity.OnResourceUpdated(ResourceId, old, ResourceCur);
	}

	public override string ToString()
	{
		return ResourceCur + "/" + ResourceMax;
	}
}
