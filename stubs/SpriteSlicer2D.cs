// Stand-in for the sprite-slicing asset (SpriteSlicer2D). Cutting sprite meshes is renderer work:
// ExplodeSprite records one slice of the object and leaves the object in place.
using System.Collections.Generic;
using UnityEngine;

public static class SpriteSlicer2D
{
	public static void ExplodeSprite(GameObject sprite, int numCuts, float explosionForce, bool destroySource, ref List<SpriteSlicer2DSliceInfo> slicedSpriteInfo)
	{
		slicedSpriteInfo.Add(new SpriteSlicer2DSliceInfo { SlicedObject = sprite });
	}
}
