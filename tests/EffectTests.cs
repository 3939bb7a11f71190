using UnityEngine;
using Xunit;

public class EffectTests : Scene {
	[Fact]
	public void AnimateScale_SwingsAroundTheOriginalAndRestoresIt() {
		AnimateScale s = Make<AnimateScale>(a => a.transform.localScale = Vector3.one * 2);

		Host.Run(0.5f);
		Assert.Equal(2 * (1 + Mathf.Sin(Time.time) * 0.2f), s.transform.localScale.x, 4);

		s.enabled = false;
		Assert.Equal(2, s.transform.localScale.x);
	}
}
