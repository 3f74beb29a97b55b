/*
 * Contract for a shooter that reports a missile start position, two direction vectors and a
 * cooldown UI Image. The UnityEngine.UI import supplies the Image type.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IShooter
{
	Vector3 GetMissileStartingPosition();
	Vector3 GetShooterDirection();
	Vector3 GetShooterMovementDirection();
	Image GetCoolDownFeedbackImg();
}
