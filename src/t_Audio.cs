/// <summary>
/// Sound and music ids of the boss fights and the intro scenes, passed to AudioPlayer as ints.
/// </summary>
public enum t_Audio
{
	LINGGUAI_HEIBAN_DAXIAO,
	LINGGUAI_HAHAHA,
	LINGGUAI_HURT,
	LINGGUAI_QIAOPIAO,
	LINGGUAI_DAN,
	RENWU_ZHUANGJI,
	WOMAN_SCREAM,
	LEVELUP_EFFECT
}
