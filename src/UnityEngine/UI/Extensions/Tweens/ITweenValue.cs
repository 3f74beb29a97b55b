/*
 * Internal contract for a tween target. TweenValue receives a float percentage, and the type also
 * offers duration and time-scale queries, a validity check and a Finished callback.
 */
namespace UnityEngine.UI.Extensions.Tweens
{
	interface ITweenValue
	{
		void TweenValue(float floatPercentage);

		bool ignoreTimeScale { get; }

		float duration { get; }

		bool ValidTarget();

		void Finished();
	}
}
