/// <summary>
/// Sound entry; defaults to non-looping BGM type with zero volume.
/// </summary>
public class SoundInfo
{
	public int iIndex = 0;
	public SoundType type = SoundType.eBGM;
	public bool bLoop = false;
	public string soundFileName;
	public float fVolume = 0;
}
