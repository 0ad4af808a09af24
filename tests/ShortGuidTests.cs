using System;
using Xunit;

public class ShortGuidTests
{
	[Fact]
	public void EncodesTo22CharactersAndBack()
	{
		Guid guid = Guid.NewGuid();
		ShortGuid shortGuid = new ShortGuid(guid);
		Assert.Equal(22, shortGuid.Value.Length);
		Assert.Equal(guid, new ShortGuid(shortGuid.Value).Guid);
	}
}
