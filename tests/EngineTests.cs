using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineTests
{
	[Fact]
	public void PrefabCloneKeepsItsFieldsRunsStartCoroutineAndIsDestroyedAfterItsLifeTime()
	{
		EngineHost.Reset();
		EngineHost.RegisterPrefab("Prefabs/Test/Decal.prefab", () =>
		{
			GameObject g = new GameObject("Decal");
			g.AddComponent<DecalDestroyer>().lifeTime = 0.5f;
			return g;
		});
		GameObject prefab = AssetBundle.LoadFromFile("test").LoadAsset<GameObject>("assets/bundledassets/prefabs/test/decal.prefab");
		GameObject clone = Object.Instantiate(prefab);
		Assert.Equal(0.5f, clone.GetComponent<DecalDestroyer>().lifeTime);
		EngineHost.RunFrames((int)(0.4f / EngineHost.FrameStep));
		Assert.True(clone != null);
		EngineHost.RunFrames((int)(0.2f / EngineHost.FrameStep));
		Assert.True(clone == null);
		Assert.True(prefab != null);
	}
}
