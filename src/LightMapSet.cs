/*
 * Awake disables the component, so Update runs only once it is enabled again. That Update saves
 * the renderer's lightmap index and tiling offset, sets the index to -1 and disables itself; reset
 * restores the saved values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightMapSet : MonoBehaviour {
	
	public Renderer objRender;
	public int lightmapIdx = -1;
	public Vector4 lightmapOffset;
	
	void Awake () {
		this.enabled = false;
	}
	
	void Update () {
		if (objRender != null) {
			lightmapIdx = objRender.lightmapIndex;
			lightmapOffset = objRender.lightmapTilingOffset;
			objRender.lightmapIndex = -1;
		}
		this.enabled = false;
	}
	
	public void reset () {
		if (objRender != null) {
			objRender.lightmapIndex = lightmapIdx;
			objRender.lightmapTilingOffset = lightmapOffset;
		}
	}
	
	public void remove () {
		if (objRender != null) {
			objRender.lightmapIndex = -1;
		}
	}
}
