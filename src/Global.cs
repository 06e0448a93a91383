using UnityEngine;

/// <summary>
/// Shared constants. DATA_BASIC is the offset that stored numbers carry (the same as
/// PlayerData.SALT). Camera poses that nothing else sets are zero.
/// </summary>
public sealed class Global
{
	public const int DATA_BASIC = 9527;

	public static readonly Vector3 VECTOR_ZERO = Vector3.zero;
	public static readonly Vector3 VECTOR_ONE = Vector3.one;
	public static readonly Vector3 VECTOR_UP = Vector3.up;
	public static readonly Vector3 VECTOR_DOWN = Vector3.down;
	public static readonly Vector3 VECTOR_FORWARD = Vector3.forward;

	public static readonly Vector3 SELECT_MAN_CAM_POS = Vector3.zero;
	public static readonly Vector3 SELECT_MAN_CAM_ANGLE = Vector3.zero;
	public static readonly Vector3 NORMAL_CAM_ANGLE = Vector3.zero;
	public static readonly Vector3 COIN_CAM_POS = Vector3.zero;
	public static readonly Vector3 CG1_CAMERA_POSITION = Vector3.zero;
	public static readonly Vector3 CG1_CAMERA_ROTATION = Vector3.zero;
	public static readonly Vector3 CG2_CAMERA1_POSITION = Vector3.zero;
	public static readonly Vector3 CG2_CAMERA1_ROTATION = Vector3.zero;
	public static readonly Vector3 CG2_CAMERA2_POSITION = Vector3.zero;
	public static readonly Vector3 CG2_CAMERA2_ROTATION = Vector3.zero;
	public static readonly Vector3 CG2_CAMERA3_POSITION = Vector3.zero;
	public static readonly Vector3 CG2_CAMERA3_ROTATION = Vector3.zero;

	// Kept in step with Game's inspector values (testSpeedUpRatio, 300 * testInitSpeed) by
	// Game.FixedUpdate.
	public static float SPEED_UP_RATIO = 0.05f;
	public static float HERO_INIT_SPEED_INVERSE_RATIO = 300f * 0.07f;

	public enum SOUND
	{
		None = -1,
		Collider,
		Serum,
		Spring,
		Hit,
		Remove,
		Mission,
		Broken,
		Light
	}

	private Global()
	{
	}
}
