/*
 * Tests a layer's bit in a mask; for example, layer 11 tests bit value 2048.
 */
using UnityEngine;

public class LayerMaskUtil {
	public static bool CheckLayer(int layer, LayerMask layerMask)
	{
		return ((layerMask.value & (1 << layer)) != 0);
	}
}
